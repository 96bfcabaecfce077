// Placeholders for the program's own missing logic; each issue replaces its own.
using System;

internal unsafe partial class Module1
{
    internal static CVideo* ConstructVideo(CVideo* video) => throw new NotImplementedException("ConstructVideo");
    internal static void CreateVideoWindow(CVideo* video, int x, int y, int cx, int cy, CWnd* parent) => throw new NotImplementedException("CreateVideoWindow");
    internal static void PushVideoFrame(int video, sbyte* data, int size, void* frameInfo, int frameInfoSize) => throw new NotImplementedException("PushVideoFrame");
    internal static void ClearVideoPlay(CDlgVideoPlay* dialog) => throw new NotImplementedException("ClearVideoPlay");
    internal static void UpdateVideoPlayProgress(CDlgVideoPlay* dialog, int position) => throw new NotImplementedException("UpdateVideoPlayProgress");
    internal static void ShowListEventPrimary(CDlgListEvent* dialog) => throw new NotImplementedException("ShowListEventPrimary");
    internal static void ShowListEventSecondary(CDlgListEvent* dialog) => throw new NotImplementedException("ShowListEventSecondary");
    internal static void SubmitSysLogin(CDlgSysLogin* dialog) => throw new NotImplementedException("SubmitSysLogin");
    internal static int SetupPanTiltControls(CDialogPanTilt* dialog) => throw new NotImplementedException("SetupPanTiltControls");
    internal static void LoadPasswdFields(CDevModifyPasswd* dialog) => throw new NotImplementedException("LoadPasswdFields");
    internal static uint dgh(CButtonST* button, HBITMAP__* bitmapIn, uint transIn, HBITMAP__* bitmapOut, uint transOut, HBITMAP__* bitmapDis, uint transDis) => throw new NotImplementedException("dgh");
    internal static uint dgk(CButtonST* button, CDC* dc, tagRECT* rect) => throw new NotImplementedException("dgk");
    internal static void HandleButtonPress(CButtonPv* button) => throw new NotImplementedException("HandleButtonPress");
    internal static int dcz(BCMenu* menu, ushort resource) => throw new NotImplementedException("dcz");
    internal static void dcr(BCMenu* menu, tagDRAWITEMSTRUCT* item) => throw new NotImplementedException("dcr");
    internal static void dct(BCMenu* menu, tagDRAWITEMSTRUCT* item) => throw new NotImplementedException("dct");
    internal static int ddw() => throw new NotImplementedException("ddw");
    internal static int dco(CMenu* menu) => throw new NotImplementedException("dco");
    internal static int ddl(uint nChar, uint nFlags, CMenu* menu) => throw new NotImplementedException("ddl");
    internal static void cxw(int wnd) => throw new NotImplementedException("cxw");
    internal static int cys(CDockPageBar* bar, tagCREATESTRUCTW* cs) => throw new NotImplementedException("cys");
    internal static void cyy(CDockPageBar* bar) => throw new NotImplementedException("cyy");
    internal static CRuntimeClass* ecw() => throw new NotImplementedException("ecw");
    internal static int dja(CGuiFace* face, CWnd* wnd, CBitmap* bitmap) => throw new NotImplementedException("dja");
    internal static int djb(CGuiFace* face, CWnd* wnd, CBitmap* bitmap) => throw new NotImplementedException("djb");
    internal static int djc(CGuiFace* face, CBitmap* bitmap) => throw new NotImplementedException("djc");
    internal static int dhf(CppSQLite3Query* query, char* field) => throw new NotImplementedException("dhf");
    internal static AFX_MSGMAP* GetAboutDlgThisMessageMap() => throw new NotImplementedException("GetAboutDlgThisMessageMap");
    internal static AFX_MSGMAP* GetFlashThisMessageMap() => throw new NotImplementedException("GetFlashThisMessageMap");
    internal static AFX_MSGMAP* GetLanSearchThisMessageMap() => throw new NotImplementedException("GetLanSearchThisMessageMap");
    internal static AFX_MSGMAP* GetListEventThisMessageMap() => throw new NotImplementedException("GetListEventThisMessageMap");
    internal static AFX_MSGMAP* GetNiceSliderThisMessageMap() => throw new NotImplementedException("GetNiceSliderThisMessageMap");
    internal static AFX_MSGMAP* GetPTZThisMessageMap() => throw new NotImplementedException("GetPTZThisMessageMap");
    internal static AFX_MSGMAP* GetRemoteSettingsThisMessageMap() => throw new NotImplementedException("GetRemoteSettingsThisMessageMap");
    internal static AFX_MSGMAP* GetStaticExThisMessageMap() => throw new NotImplementedException("GetStaticExThisMessageMap");
    internal static AFX_MSGMAP* GetSysLoginThisMessageMap() => throw new NotImplementedException("GetSysLoginThisMessageMap");
    internal static AFX_MSGMAP* GetSysSettingsThisMessageMap() => throw new NotImplementedException("GetSysSettingsThisMessageMap");
    internal static AFX_MSGMAP* GetUpdatingFWThisMessageMap() => throw new NotImplementedException("GetUpdatingFWThisMessageMap");
    internal static AFX_MSGMAP* GetVideoPlayThisMessageMap() => throw new NotImplementedException("GetVideoPlayThisMessageMap");
    internal static AFX_MSGMAP* GetButtonStaticMessageMap() => throw new NotImplementedException("GetButtonStaticMessageMap");
    internal static AFX_MSGMAP* GetDevInfoStaticMessageMap() => throw new NotImplementedException("GetDevInfoStaticMessageMap");
    internal static AFX_MSGMAP* GetEmailSettingStaticMessageMap() => throw new NotImplementedException("GetEmailSettingStaticMessageMap");
    internal static AFX_MSGMAP* GetEventPlayStaticMessageMap() => throw new NotImplementedException("GetEventPlayStaticMessageMap");
    internal static AFX_MSGMAP* GetPanTiltStaticMessageMap() => throw new NotImplementedException("GetPanTiltStaticMessageMap");
    internal static AFX_MSGMAP* GetPasswdStaticMessageMap() => throw new NotImplementedException("GetPasswdStaticMessageMap");
    internal static AFX_MSGMAP* GetSchRecStaticMessageMap() => throw new NotImplementedException("GetSchRecStaticMessageMap");
    internal static AFX_MSGMAP* GetWifiStaticMessageMap() => throw new NotImplementedException("GetWifiStaticMessageMap");
    internal static AFX_MSGMAP* cxb() => throw new NotImplementedException("cxb");
    internal static AFX_MSGMAP* cyr() => throw new NotImplementedException("cyr");
    internal static AFX_MSGMAP* czq() => throw new NotImplementedException("czq");
    internal static AFX_MSGMAP* czz() => throw new NotImplementedException("czz");
}
