// The splash, the system login and its password notice, and the system settings dialog:
// descriptors, templates, message maps, the splash's init and the login's submit.
using ATL;
internal unsafe partial class Module1
{
    /// <summary>The program's system settings; +0 the login password (a CString), +36 the flags.</summary>
    internal static CSysSettings* g_SysSettings;

    private static CRuntimeClass* flashClass, sysLoginClass, sysLoginPWClass, sysSettingsClass;
    private static AFX_MSGMAP* flashMap, sysLoginMap, sysSettingsMap;

    internal static CRuntimeClass* GetFlashClass()
    {
        if (flashClass == null) Mfc.Template(flashClass = Mfc.NewClass("CDlgFlash", 168, &GetFlashRuntimeClass, map: (delegate*<CDlgFlash*, AFX_MSGMAP*>)&GetFlashMessageMap,
            ddx: (delegate*<CDlgFlash*, CDataExchange*, void>)&ExchangeFlashData, init: (delegate*<CDlgFlash*, int>)&InitFlashDialog,
            pretranslate: (delegate*<CDlgFlash*, tagMSG*, int>)&PreTranslateFlashMessage), 200);
        return flashClass;
    }

    internal static CRuntimeClass* GetSysLoginClass()
    {
        if (sysLoginClass == null) Mfc.Template(sysLoginClass = Mfc.NewClass("CDlgSysLogin", 208, &GetSysLoginRuntimeClass, map: (delegate*<CDlgSysLogin*, AFX_MSGMAP*>)&GetSysLoginMessageMap,
            ddx: (delegate*<CDlgSysLogin*, CDataExchange*, void>)&ExchangeSysLoginControls,
            pretranslate: (delegate*<CDlgSysLogin*, tagMSG*, int>)&PreTranslateSysLoginMessage), 201, 2, 1, 0, 1000, 2, 0x20);
        return sysLoginClass;
    }

    internal static CRuntimeClass* GetSysLoginPWClass()
    {
        if (sysLoginPWClass == null) Mfc.Template(sysLoginPWClass = Mfc.NewClass("CDlgSysLoginPW", 116, &GetSysLoginPWRuntimeClass,
            ddx: (delegate*<CDlgSysLoginPW*, CDataExchange*, void>)&ExchangeSysLoginPWData), 202);
        return sysLoginPWClass;
    }

    internal static CRuntimeClass* GetSysSettingsClass()
    {
        if (sysSettingsClass == null) Mfc.Template(sysSettingsClass = Mfc.NewClass("CDlgSysSettings", 960, &GetSysSettingsRuntimeClass, map: (delegate*<CDlgSysSettings*, AFX_MSGMAP*>)&GetSysSettingsMessageMap,
            ddx: (delegate*<CDlgSysSettings*, CDataExchange*, void>)&ExchangeSysSettingsControls), 203,
            1188, 8, 0, 1146, 8, 0, 1149, 8, 0, 1123, 8, 0, 1131, 8, 0, 1261, 8, 0, 1189, 8, 0, 1201, 8, 0, 1273, 8, 0, 1276, 8, 0, 1000, 2, 0x20);
        return sysSettingsClass;
    }

    internal static AFX_MSGMAP* GetFlashThisMessageMap() => flashMap != null ? flashMap : flashMap = Mfc.Map(null,
        new Entry(275, AfxSig.v_u, (delegate*<CDlgFlash*, uint, void>)&OnFlashCountdownTimer),
        new Entry(2, AfxSig.v_v, (delegate*<CDlgFlash*, void>)&ReleaseFlashWindow));

    /// <summary>OK submits, so every way to it goes through the password check.</summary>
    internal static AFX_MSGMAP* GetSysLoginThisMessageMap() => sysLoginMap != null ? sysLoginMap : sysLoginMap = Mfc.Map(null,
        new Entry(273, 0, 1, 0, AfxSig.v_v, (delegate*<CDlgSysLogin*, void>)&SubmitSysLogin));

    internal static AFX_MSGMAP* GetSysSettingsThisMessageMap() => sysSettingsMap != null ? sysSettingsMap : sysSettingsMap = Mfc.Map(null,
        new Entry(273, 0, 1, 0, AfxSig.v_v, (delegate*<CDlgSysSettings*, void>)&SaveSysSettings),
        new Entry(2, AfxSig.v_v, (delegate*<CDlgSysSettings*, void>)&DestroySysSettingsDialog));

    /// <summary>The splash counts down from 3 on timer 100, one tick a second.</summary>
    internal static int InitFlashDialog(CDlgFlash* b)
    {
        CallBaseInitDialog((CDialog*)b);
        *(int*)((byte*)b + 124) = 3;
        SetTimer(*(int*)((byte*)b + 32), 100u, 1000u, 0);
        return 1;
    }

    /// <summary>The text of the dialog's password edit (1000), in a new block.</summary>
    private static char* GetPasswordText(CWnd* dialog)
    {
        int hwnd = *(int*)((byte*)GetDialogItem(dialog, 1000) + 32), n = SendMessageW(hwnd, 14u, 0u, 0) + 1;
        char* text = (char*)@new((uint)n * 2);
        SendMessageW(hwnd, 13u, (uint)n, text);
        return text;
    }

    /// <summary>A password that is not empty and equals the settings' one closes the login with
    /// IDOK; any other leaves it open and shows the password notice over it.</summary>
    internal static void SubmitSysLogin(CDlgSysLogin* b)
    {
        char* text = GetPasswordText((CWnd*)b);
        int right = *text != 0 && g_SysSettings != null && StringEquals((CString*)g_SysSettings, text) != 0 ? 1 : 0;
        delete(text);
        if (right != 0)
        {
            EndDialog(*(int*)((byte*)b + 32), 1);
            return;
        }
        var notice = (CDialog*)Mfc.SetClass(@new(116), GetSysLoginPWClass());
        if (CreateDialogWindow(notice, 202, (CWnd*)b) != 0) ShowWnd((CWnd*)notice, 5);
    }

    /// <summary>OK keeps the password edit's text as the login password, then closes.</summary>
    internal static void SaveSysSettings(CDlgSysSettings* b)
    {
        if (g_SysSettings == null) g_SysSettings = (CSysSettings*)@new(40);
        char* text = GetPasswordText((CWnd*)b);
        AssignString((CString*)g_SysSettings, text);
        delete(text);
        EndDialog(*(int*)((byte*)b + 32), 1);
    }
}
