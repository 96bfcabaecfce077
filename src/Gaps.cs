// Placeholders for the program's own missing logic; each issue replaces its own.
using System;

internal unsafe partial class Module1
{
    internal static AFX_MSGMAP* GetCtrlPanel1StaticMessageMap() => throw new NotImplementedException("GetCtrlPanel1StaticMessageMap");
    internal static void InitializeModule(Interop.LanguageSupport* support) => throw new NotImplementedException("InitializeModule");
    internal static void UninitializeModule() => throw new NotImplementedException("UninitializeModule");
    internal static void InitializeDefaultDomain() => throw new NotImplementedException("InitializeDefaultDomain");
    internal static bool NeedsDomainInitialization() => throw new NotImplementedException("NeedsDomainInitialization");
    internal static bool NeedsProcessInitialization() => throw new NotImplementedException("NeedsProcessInitialization");
    internal static void RegisterProcessExitHandler(EventHandler handler) => throw new NotImplementedException("RegisterProcessExitHandler");
    internal static void ThrowModuleLoadException(string message, Exception inner) => throw new NotImplementedException("ThrowModuleLoadException");
    internal static void ReportUnloadFailure(Exception loadException, Exception cleanupException) => throw new NotImplementedException("ReportUnloadFailure");
    internal static int _atexit_m(delegate*<void> function) => throw new NotImplementedException("_atexit_m");
    internal static void _app_exit_callback() => throw new NotImplementedException("_app_exit_callback");
    internal static void _exit_callback() => throw new NotImplementedException("_exit_callback");
    internal static object GetLockObject() => throw new NotImplementedException("GetLockObject");
    internal static void SetLockObject(object value) => throw new NotImplementedException("SetLockObject");
    internal static void ReleaseLockObject() => throw new NotImplementedException("ReleaseLockObject");
    internal static void AtExitCleanup() => throw new NotImplementedException("AtExitCleanup");
    internal static void FirstExitHandler() => throw new NotImplementedException("FirstExitHandler");
    internal static void SecondExitHandler() => throw new NotImplementedException("SecondExitHandler");
    internal static CMainFrame* ConstructMainFrame(CMainFrame* frame) => throw new NotImplementedException("ConstructMainFrame");
    internal static CP2PCamLiveForPCView* ConstructLiveView(CP2PCamLiveForPCView* view) => throw new NotImplementedException("ConstructLiveView");
    internal static void DrawVideoWnds(CVideoWndMgr* manager, CDC* dc) => throw new NotImplementedException("DrawVideoWnds");
    internal static int HitTestVideoWnd(CVideoWndMgr* manager, CPoint point) => throw new NotImplementedException("HitTestVideoWnd");
    internal static void HandleLiveViewTimeout(CP2PCamLiveForPCView* view) => throw new NotImplementedException("HandleLiveViewTimeout");
    internal static void SetVideoLayoutMode(CVideoWndMgr* manager, CVideoWndMgr.ENUM_MODE mode) => throw new NotImplementedException("SetVideoLayoutMode");
    internal static void cwc(CVideoWndMgr* manager) => throw new NotImplementedException("cwc");
    internal static void cwd(CVideoWndMgr* manager) => throw new NotImplementedException("cwd");
    internal static void cwe(CVideoWndMgr* manager) => throw new NotImplementedException("cwe");
    internal static void cwf(CVideoWndMgr* manager) => throw new NotImplementedException("cwf");
    internal static void cwg(CVideoWndMgr* manager) => throw new NotImplementedException("cwg");
    internal static void SetPanelGridCount(CCtrlPanel1* panel, int count) => throw new NotImplementedException("SetPanelGridCount");
    internal static void RedrawVideoWnd(CVideoWnd* wnd, int erase) => throw new NotImplementedException("RedrawVideoWnd");
    internal static void cvt(CVideoWndMgr* manager) => throw new NotImplementedException("cvt");
    internal static void cvp(CVideoWndMgr* manager, int tag) => throw new NotImplementedException("cvp");
    internal static void cvw(CVideoWndMgr* manager, int ioType, sbyte* data, int size, void* obj, uint tag) => throw new NotImplementedException("cvw");
    internal static void InitPanelInternetList(CPanelInternetDev* panel) => throw new NotImplementedException("InitPanelInternetList");
    internal static void LoadPanelInternetDevices(CPanelInternetDev* panel) => throw new NotImplementedException("LoadPanelInternetDevices");
    internal static void InitPanelLocalList(CPanelLocalDev* panel) => throw new NotImplementedException("InitPanelLocalList");
    internal static void ResetPanelLocalList(CPanelLocalDev* panel) => throw new NotImplementedException("ResetPanelLocalList");
    internal static void RefreshPanelLocalStatus(CPanelLocalDev* panel) => throw new NotImplementedException("RefreshPanelLocalStatus");
    internal static void ClearPanelLocalList(CPanelLocalDev* panel) => throw new NotImplementedException("ClearPanelLocalList");
    internal static void SavePanelLocalSettings(CPanelLocalDev* panel) => throw new NotImplementedException("SavePanelLocalSettings");
    internal static void UpdatePanelState(CCtrlPanel1* panel) => throw new NotImplementedException("UpdatePanelState");
    internal static void LoadPanelSettings(CCtrlPanel1* panel) => throw new NotImplementedException("LoadPanelSettings");
    internal static void ResetWindowState(uint hwnd) => throw new NotImplementedException("ResetWindowState");
    internal static void StartWindowTimer(int hwnd, uint id) => throw new NotImplementedException("StartWindowTimer");
    internal static AFX_MSGMAP* GetLiveViewThisMessageMap() => throw new NotImplementedException("GetLiveViewThisMessageMap");
    internal static AFX_MSGMAP* GetMainFrameThisMessageMap() => throw new NotImplementedException("GetMainFrameThisMessageMap");
    internal static AFX_MSGMAP* GetPanelInternetThisMessageMap() => throw new NotImplementedException("GetPanelInternetThisMessageMap");
    internal static AFX_MSGMAP* GetPanelLocalThisMessageMap() => throw new NotImplementedException("GetPanelLocalThisMessageMap");
}
