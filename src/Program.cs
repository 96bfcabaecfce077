// The program's start: the part of the app class MFC would call, then the message loop on the
// user's input until the frame closes.
internal static unsafe class Program
{
    private static void Main()
    {
        Host.Out = System.Console.Out;
        Start();
        Host.Run(System.Console.In);
    }

    /// <summary>Module start-up, the exit handlers, the document, the frame, the live view with its
    /// video windows, the stored devices, and the control panel beside it.</summary>
    internal static void Start()
    {
        RegisterClasses();
        Module1.AddMenuResources();
        Module1.LoadNativeModule(Module1.AllocateNativeHandle((Interop.LanguageSupport*)Module1.@new(4)));
        Module1.InitShellType();
        Module1.RegisterAtExitCleanup();
        Module1.RegisterFirstExitHandler();
        Module1.RegisterSecondExitHandler();
        Module1.RegisterExitHandler();
        void* doc = Mfc.SetClass(Module1.@new(80), Module1.GetLiveDocClass());
        var frame = (CWnd*)Module1.CreateMainFrame();
        Module1.CreateMainFrameWindow((CMainFrame*)frame, null, null);
        Host.MainFrame = frame->m_hWnd;
        var view = (CP2PCamLiveForPCView*)Module1.CreateLiveView();
        *(int*)((byte*)view + 84) = (int)doc;
        Module1.CreateLiveViewWindow(view, null, frame);
        Module1.LoadDevInfos();
        var panel = Module1.ConstructCtrlPanel1((CCtrlPanel1*)Module1.@new(21484));
        Module1.CreateDialogWindow((CDialog*)panel, 100, frame);
        Module1.SetWindowPos(*(int*)((byte*)panel + 32), 0, 720, 0, 304, 768, 0x44);
    }

    /// <summary>Registers the descriptors of the program's windows and dialogs, so that `open Class` finds them.</summary>
    private static void RegisterClasses()
    {
        Module1.GetMainFrameClass(); Module1.GetLiveViewClass(); Module1.GetLiveDocClass(); Module1.GetVideoWndClass();
        Module1.GetCtrlPanel1Class(); Module1.GetPanelLocalClass(); Module1.GetPanelInternetClass(); Module1.GetButtonSTClass();
        Module1.GetFlashClass(); Module1.GetSysLoginClass(); Module1.GetSysLoginPWClass(); Module1.GetSysSettingsClass();
        Module1.GetEventPlayClass(); Module1.GetVideoPlayClass(); Module1.GetDlgDevInfoClass(); Module1.GetDevManageWifiClass();
        Module1.GetDevModifyPasswdClass(); Module1.GetDlgEmailSettingClass(); Module1.GetDlgDevSchRecClass(); Module1.GetDlgRemoteInfoClass();
        Module1.GetDlgRemoteSettingsClass(); Module1.GetDlgLanSearchClass(); Module1.GetDlgUpdatingFWClass(); Module1.GetAboutDlgClass();
        Module1.GetDlgListEventClass(); Module1.GetDlgPTZClass(); Module1.GetDialogPanTiltClass();
    }
}
