// The program's start: the part of the app class MFC would call, then the message loop on the
// user's input until the frame closes.
internal static unsafe class Program
{
    /// <summary>The descriptors the start registers, so that `open Class` finds them.</summary>
    internal static readonly System.IntPtr[] Classes =
    {
        (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetMainFrameClass, (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetLiveViewClass,
        (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetLiveDocClass, (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetVideoWndClass,
        (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetCtrlPanel1Class, (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetPanelLocalClass,
        (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetPanelInternetClass, (System.IntPtr)(delegate*<CRuntimeClass*>)&Module1.GetButtonSTClass,
    };

    private static void Main()
    {
        Host.Out = System.Console.Out;
        Start();
        Host.Run(System.Console.In);
    }

    /// <summary>Module start-up, the exit handlers, the document, the frame, the live view with its
    /// video windows, and the control panel beside it.</summary>
    internal static void Start()
    {
        foreach (var getClass in Classes) ((delegate*<CRuntimeClass*>)getClass)();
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
        var panel = Module1.ConstructCtrlPanel1((CCtrlPanel1*)Module1.@new(21484));
        Module1.CreateDialogWindow((CDialog*)panel, 100, frame);
        Module1.SetWindowPos(*(int*)((byte*)panel + 32), 0, 720, 0, 304, 768, 0x44);
    }
}
