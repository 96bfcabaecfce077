/*
 * Holds the member functions of the dialogs, views, frame, controls and GDI wrappers of an MFC
 * camera-viewer program. Each function takes its object as a raw pointer b and reads fields at
 * fixed byte offsets: a CWnd's window handle sits at +32, and a CDC's or CGdiObject's handle at
 * +4. The stream callbacks get the event dialog as param. The connection-status handler starts or
 * tears down video and audio on the session handle at +404. The frame handler pushes each frame
 * into the CVideo that CreateEventVideo stored at +400. Heap objects are built with one pattern:
 * memory is freed if the constructor throws, and the result is null if allocation returned null.
 * The region helpers turn MFC wrappers into raw handles and fit the video picture into its window
 * by aspect ratio.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using ATL;

internal partial class Module1
{
    /// <summary>
    /// Allocates a 192-byte CVideo and constructs it, keeping the pointer as a 32-bit int at +400,
    /// where HandleVideoFrame reads it for every frame. It then creates the video window as a
    /// 300x300 child at (300,10). If the constructor throws, constructed stays false and the
    /// finally block frees the raw allocation before the exception propagates. A null allocation
    /// stores null without constructing.
    /// </summary>
    internal static unsafe void CreateEventVideo(CDlgEventPlay* b)
    {
        CVideo* videoPtr;
        CVideo* v = (CVideo*)@new(192u);
        bool constructed = false;
        try
        {
            if (v != null)
            {
                videoPtr = ConstructVideo(v);
                constructed = true;
            }
            else
            {
                videoPtr = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&DeleteMemory), v);
        }
        *(int*)((nint)b + 400L) = (int)videoPtr;
        CreateVideoWindow(videoPtr, 300, 10, 300, 300, (CWnd*)b);
    }

    /// <summary>
    /// Stream callback for one video frame; param is the event dialog. While the flag at +124 is
    /// set, it keeps a base timestamp at +960 and the elapsed time at +956, both taken from the
    /// frame-info timestamp at +12. The base is reset when it is zero or when the previous elapsed
    /// value has exceeded the limit at +952. Example: base 0 and a frame stamped 5000 set the base
    /// to 5000 and elapsed to 0; a later frame stamped 5400 gives elapsed 400.
    /// </summary>
    internal static unsafe void HandleVideoFrame(sbyte* pData, int nSize, void* pFrmInfo, int nFrmInfoSize, uint nTag, void* param)
    {
        if (pFrmInfo != null && *(int*)((nint)param + 124L) != 0)
        {
            if (*(int*)((nint)param + 960L) == 0 || (uint)(*(int*)((nint)param + 956L)) > (uint)(*(int*)((nint)param + 952L)))
                *(int*)((nint)param + 960L) = *(int*)((nint)pFrmInfo + 12L);
            *(int*)((nint)param + 956L) = *(int*)((nint)pFrmInfo + 12L) - *(int*)((nint)param + 960L);
            
            // The first 16 bits of the frame info select the frame type. Types 76 to 79 post the
            // application-defined message 1034 to the dialog window so it can react on its own
            // thread.
            switch (*(ushort*)pFrmInfo)
            {
                case 78:
                case 79:
                case 76:
                case 77:
                    PostMessageW(*(int*)((nint)param + 32L), 1034u, 0u, 0);
                    break;
            }
        }
        // Every frame is passed to the CVideo at +400, whether or not frame info was given, and
        // the field at +412 is then cleared.
        PushVideoFrame(*(int*)((nint)param + 400L), pData, nSize, pFrmInfo, nFrmInfoSize);
        *(int*)((nint)param + 412L) = 0;
    }

    /// <summary>
    /// Connection-status callback; param is the event dialog. It does nothing while the field at
    /// +992 is nonzero. Status 2 starts video and audio on the session at +404. The codes -13, -19,
    /// -22, -23, -42, -43, -20009, -20011, -20015 and -20016 stop both streams and disconnect. Any
    /// other code is ignored. For example, -30 falls into the first branch, misses the -43..-42
    /// range, and leaves the connection alone.
    /// </summary>
    internal static unsafe void HandleConnectionStatus(int nType, int nValue, void* pObj, uint nTag, void* param)
    {
        if (*(int*)((nint)param + 992L) == 0)
        {
            apiGetUID(pObj);
            bool disconnect;
            // Negative codes at or below -22 are split into three bands. The -23..-22 band always
            // disconnects. Values at or below -20009 are checked against four codes. Everything in
            // between disconnects only on -43 or -42.
            if (nValue <= -22)
            {
                if (nValue >= -23)
                    disconnect = true;
                else if (nValue <= -20009)
                    disconnect = nValue == -20009 || nValue == -20011 || (nValue >= -20016 && nValue <= -20015);
                else
                    disconnect = nValue >= -43 && nValue <= -42;
            }
            else
            {
                disconnect = nValue == -19 || nValue == -13;
                if (nValue == 2)
                {
                    apiStartVideo(*(int*)((nint)param + 404L));
                    apiStartAudio(*(int*)((nint)param + 404L));
                }
            }
            // Video and audio are stopped before apiDisconnect2 is called on the same session
            // handle.
            if (disconnect)
            {
                apiStopVideo(*(int*)((nint)param + 404L));
                apiStopAudio(*(int*)((nint)param + 404L));
                apiDisconnect2(*(int*)((nint)param + 404L));
            }
        }
    }

    /// <summary>
    /// Passes the window handle at +32 and the timer ID to the Win32 KillTimer and returns its
    /// nonzero-on-success result.
    /// </summary>
    internal static unsafe int KillWndTimer(CWnd* b, uint nIDEvent)
    {
        return KillTimer(*(int*)((nint)b + 32L), nIDEvent);
    }

    internal static unsafe void ExchangeFlashData(CDlgFlash* b, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetFlashMessageMap(CDlgFlash* b)
    {
        return GetFlashThisMessageMap();
    }

    /// <summary>
    /// Handles the countdown timer with ID 100 by decrementing the counter at +124. It posts
    /// WM_CLOSE (16) when the counter reaches zero or when the byte flag at +164 is set, so the
    /// flag closes the dialog on the next tick. Other timer IDs only reach the default handler.
    /// </summary>
    internal static unsafe void OnFlashCountdownTimer(CDlgFlash* b, uint nIDEvent)
    {
        if (nIDEvent == 100u)
        {
            *(int*)((nint)b + 124L) = *(int*)((nint)b + 124L) - 1;
            if (*(int*)((nint)b + 124L) == 0 || *(byte*)((nint)b + 164L) != 0)
                PostMessageW(*(int*)((nint)b + 32L), 16u, 0u, 0);
        }
        CallDefaultWndProc((CWnd*)b);
    }

    internal static unsafe void ReleaseFlashWindow(CDlgFlash* b)
    {
        OnWndDestroy((CWnd*)b);
    }

    /// <summary>
    /// Swallows WM_KEYDOWN (256) for Escape (27) and Enter (13) by returning 1 before the dialog's
    /// own processing. This keeps those keys from ending the dialog. Every other message goes to
    /// the standard dialog pre-translation.
    /// </summary>
    internal static unsafe int PreTranslateFlashMessage(CDlgFlash* b, tagMSG* pMsg)
    {
        if (*(int*)((nint)pMsg + 4L) == 256)
        {
            uint key = (uint)(*(int*)((nint)pMsg + 8L));
            if (key == 27u || key == 13u)
            {
                return 1;
            }
        }
        return DialogPreTranslateMessage((CDialog*)b, pMsg);
    }

    internal static unsafe CRuntimeClass* GetFlashRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    /// <summary>
    /// Binds the control with ID 32123 to the member control object embedded at +116.
    /// </summary>
    internal static unsafe void ExchangeLanSearchControls(CDlgLanSearch* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 32123, (CWnd*)((byte*)b + 116L));
    }

    internal static unsafe AFX_MSGMAP* GetLanSearchMessageMap(CDlgLanSearch* b)
    {
        return GetLanSearchThisMessageMap();
    }

    internal static unsafe CRuntimeClass* GetLanSearchRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    /// <summary>
    /// Binds seven control IDs to member control objects spaced 84 bytes apart, starting at +116.
    /// Each member's window handle therefore sits 32 bytes past its offset, which is where
    /// ResetListEventHeader and ResetListEventItems read it.
    /// </summary>
    internal static unsafe void ExchangeListEventControls(CDlgListEvent* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 32126, (CWnd*)((byte*)b + 116L));
        DDX_Control(pDX, 1103, (CWnd*)((byte*)b + 200L));
        DDX_Control(pDX, 1105, (CWnd*)((byte*)b + 284L));
        DDX_Control(pDX, 1107, (CWnd*)((byte*)b + 368L));
        DDX_Control(pDX, 1111, (CWnd*)((byte*)b + 452L));
        DDX_Control(pDX, 1208, (CWnd*)((byte*)b + 536L));
        DDX_Control(pDX, 1210, (CWnd*)((byte*)b + 620L));
        DDX_Control(pDX, 1212, (CWnd*)((byte*)b + 704L));
    }

    internal static unsafe AFX_MSGMAP* GetListEventMessageMap(CDlgListEvent* b)
    {
        return GetListEventThisMessageMap();
    }

    /// <summary>
    /// Chooses the display by the mode field at +788: exactly 1 shows the primary layout, and any
    /// other value shows the secondary one.
    /// </summary>
    internal static unsafe void UpdateListEventView(CDlgListEvent* b)
    {
        if (*(int*)((nint)b + 788L) == 1)
            ShowListEventPrimary(b);
        else
            ShowListEventSecondary(b);
    }

    /// <summary>
    /// Sends 334 (CB_SETCURSEL) with index 0 to the handle at +652, the window of the control bound
    /// at +620 (ID 1210), selecting its first entry.
    /// </summary>
    internal static unsafe void ResetListEventHeader(CDlgListEvent* b)
    {
        SendMessageW(*(int*)((nint)b + 652L), 334u, 0u, 0);
    }

    /// <summary>
    /// Same as ResetListEventHeader, but for the control bound at +536 (ID 1208), whose handle is
    /// at +568.
    /// </summary>
    internal static unsafe void ResetListEventItems(CDlgListEvent* b)
    {
        SendMessageW(*(int*)((nint)b + 568L), 334u, 0u, 0);
    }

    /// <summary>
    /// Returns the 64-bit time value stored at the start of the CTime.
    /// </summary>
    internal static unsafe long GetTimeValue(ATL.CTime* b)
    {
        return * (long*)b;
    }

    internal static unsafe CRuntimeClass* GetListEventRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangePTZControls(CDlgPTZ* b, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetPTZMessageMap(CDlgPTZ* b)
    {
        return GetPTZThisMessageMap();
    }

    /// <summary>
    /// Kills the timer whose ID is stored at +140 before the base window destruction, while the
    /// window handle at +32 is still valid.
    /// </summary>
    internal static unsafe void DestroyPTZWindow(CDlgPTZ* b)
    {
        KillTimer(*(int*)((nint)b + 32L), (uint)(*(int*)((nint)b + 140L)));
        OnWndDestroy((CWnd*)b);
    }

    /// <summary>
    /// Same Escape and Enter filtering as the flash dialog: both keys are consumed, and all else
    /// goes to the dialog.
    /// </summary>
    internal static unsafe int PreTranslatePTZMessage(CDlgPTZ* b, tagMSG* pMsg)
    {
        if (*(int*)((nint)pMsg + 4L) == 256)
        {
            uint key = (uint)(*(int*)((nint)pMsg + 8L));
            if (key == 27u || key == 13u)
            {
                return 1;
            }
        }
        return DialogPreTranslateMessage((CDialog*)b, pMsg);
    }

    internal static unsafe HBRUSH__* HandlePTZCtlColor(CDlgPTZ* b, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        return WndOnCtlColor((CWnd*) b, pDC, pWnd, nCtlColor);
    }

    /// <summary>
    /// Clears the field at +176 on mouse-button release, then lets the default handler run.
    /// </summary>
    internal static unsafe void HandlePTZLButtonUp(CDlgPTZ* b, uint nFlags, CPoint point)
    {
        *(int*)((nint)b + 176L) = 0;
        CallDefaultWndProc((CWnd*)b);
    }

    internal static unsafe CRuntimeClass* GetPTZRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangeRemoteInfoControls(CDlgRemoteInfo* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 249, (CWnd*)((byte*)b + 120L));
    }

    internal static unsafe void DestroyRemoteInfoDialog(CDlgRemoteInfo* b)
    {
        OnWndDestroy((CWnd*)b);
    }

    internal static unsafe CRuntimeClass* GetRemoteInfoRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    /// <summary>
    /// Binds five control IDs to member controls spaced 84 bytes apart, starting at +120.
    /// </summary>
    internal static unsafe void ExchangeRemoteSettingsControls(CDlgRemoteSettings* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 32122, (CWnd*)((byte*)b + 120L));
        DDX_Control(pDX, 32106, (CWnd*)((byte*)b + 204L));
        DDX_Control(pDX, 32108, (CWnd*)((byte*)b + 288L));
        DDX_Control(pDX, 32110, (CWnd*)((byte*)b + 372L));
        DDX_Control(pDX, 32112, (CWnd*)((byte*)b + 456L));
    }

    internal static unsafe AFX_MSGMAP* GetRemoteSettingsMessageMap(CDlgRemoteSettings* b)
    {
        return GetRemoteSettingsThisMessageMap();
    }

    /// <summary>
    /// Sends CB_DELETESTRING (324) for the given index and returns the combo box's reply: the
    /// number of items left, or a negative error value for a bad index.
    /// </summary>
    internal static unsafe int DeleteComboItem(CComboBox* b, uint nIndex)
    {
        return SendMessageW(*(int*)((nint)b + 32L), 324u, nIndex, 0);
    }

    internal static unsafe CRuntimeClass* GetRemoteSettingsRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangeSysLoginControls(CDlgSysLogin* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 2, (CWnd*)((byte*)b + 124L));
    }

    internal static unsafe AFX_MSGMAP* GetSysLoginMessageMap(CDlgSysLogin* b)
    {
        return GetSysLoginThisMessageMap();
    }

    /// <summary>
    /// On WM_KEYDOWN, Enter submits the login through SubmitSysLogin and Escape is swallowed; both
    /// return 1 so the dialog's default Enter and Escape handling never runs.
    /// </summary>
    internal static unsafe int PreTranslateSysLoginMessage(CDlgSysLogin* b, tagMSG* pMsg)
    {
        if (*(int*)((nint)pMsg + 4L) == 256)
        {
            uint key = (uint)(*(int*)((nint)pMsg + 8L));
            if (key == 13u)
            {
                SubmitSysLogin(b);
                return 1;
            }
            if (key == 27u)
            {
                return 1;
            }
        }
        return DialogPreTranslateMessage((CDialog*)b, pMsg);
    }

    internal static unsafe CRuntimeClass* GetSysLoginRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangeSysLoginPWData(CDlgSysLoginPW* b, CDataExchange* pDX)
    {
    }

    internal static unsafe CRuntimeClass* GetSysLoginPWRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    /// <summary>
    /// Binds ten control IDs to member controls. The offsets are not in ID order: the last four IDs
    /// map to +372 through +624, between the third and fourth entries.
    /// </summary>
    internal static unsafe void ExchangeSysSettingsControls(CDlgSysSettings* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1188, (CWnd*)((byte*)b + 120L));
        DDX_Control(pDX, 1146, (CWnd*)((byte*)b + 204L));
        DDX_Control(pDX, 1149, (CWnd*)((byte*)b + 288L));
        DDX_Control(pDX, 1123, (CWnd*)((byte*)b + 708L));
        DDX_Control(pDX, 1131, (CWnd*)((byte*)b + 792L));
        DDX_Control(pDX, 1261, (CWnd*)((byte*)b + 876L));
        DDX_Control(pDX, 1189, (CWnd*)((byte*)b + 372L));
        DDX_Control(pDX, 1201, (CWnd*)((byte*)b + 456L));
        DDX_Control(pDX, 1273, (CWnd*)((byte*)b + 540L));
        DDX_Control(pDX, 1276, (CWnd*)((byte*)b + 624L));
    }

    internal static unsafe AFX_MSGMAP* GetSysSettingsMessageMap(CDlgSysSettings* b)
    {
        return GetSysSettingsThisMessageMap();
    }

    internal static unsafe void DestroySysSettingsDialog(CDlgSysSettings* b)
    {
        OnWndDestroy((CWnd*)b);
    }

    /// <summary>
    /// Returns bit 1 of the flag word at +36 as 0 or 1; the unsigned shift keeps the sign bit out.
    /// Example: a flag word of 10 (binary 1010) returns 1 here and 1 from IsSysSettingsFlagThree.
    /// </summary>
    internal static unsafe int IsSysSettingsFlagOne(CSysSettings* b)
    {
        return (*(int*)((nint)b + 36L) >>> 1) & 1;
    }

    /// <summary>
    /// Returns bit 3 of the same flag word at +36, as 0 or 1.
    /// </summary>
    internal static unsafe int IsSysSettingsFlagThree(CSysSettings* b)
    {
        return (*(int*)((nint)b + 36L) >>> 3) & 1;
    }

    internal static unsafe CRuntimeClass* GetSysSettingsRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangeUpdatingFWData(CDlgUpdatingFW* b, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetUpdatingFWMessageMap(CDlgUpdatingFW* b)
    {
        return GetUpdatingFWThisMessageMap();
    }

    internal static unsafe void OnUpdatingFWStart(CDlgUpdatingFW* b)
    {
    }

    internal static unsafe void OnUpdatingFWFinish(CDlgUpdatingFW* b)
    {
    }

    internal static unsafe void ReleaseNiceSlider(CNiceSliderCtrl* b)
    {
        DestroySliderCtrl((CSliderCtrl*)b);
    }

    internal static unsafe CRuntimeClass* GetUpdatingFWRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangeVideoPlayData(CDlgVideoPlay* b, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetVideoPlayMessageMap(CDlgVideoPlay* b)
    {
        return GetVideoPlayThisMessageMap();
    }

    /// <summary>
    /// Clears the playback state through ClearVideoPlay before the default handler runs.
    /// </summary>
    internal static unsafe void ResetVideoPlayState(CDlgVideoPlay* b)
    {
        ClearVideoPlay(b);
        CallDefaultWndProc((CWnd*)b);
    }

    /// <summary>
    /// Looks up the child control by ID and shows or hides it; a missing control is skipped
    /// silently.
    /// </summary>
    internal static unsafe void ShowVideoPlayControl(CDlgVideoPlay* b, uint id, int nShow)
    {
        CWnd* ctrl = GetDialogItem((CWnd*)b, (int)id);
        if (ctrl != null)
            ShowWnd(ctrl, nShow);
    }

    internal static unsafe void HandleVideoPlayNotify(CDlgVideoPlay* b, tagNMHDR* pNMHDR, int* pResult)
    {
    }

    /// <summary>
    /// Builds the dialog's CVideo with the same allocate, construct and free-on-throw pattern as
    /// CreateEventVideo, storing it at +196. The playback object at +200 is created only when that
    /// field is still zero, so repeated initialisation reuses the existing one.
    /// </summary>
    internal static unsafe void InitVideoPlayDialog(CDlgVideoPlay* b)
    {
        CVideo* videoPtr;
        CVideo* v = (CVideo*)@new(192u);
        bool constructed = false;
        try
        {
            if (v != null)
            {
                videoPtr = ConstructVideo(v);
                constructed = true;
            }
            else
            {
                videoPtr = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&DeleteMemory), v);
        }
        *(int*)((nint)b + 196L) = (int)videoPtr;
        CreateVideoWindow(videoPtr, 300, 10, 300, 300, (CWnd*)b);
        if (*(int*)((nint)b + 200L) == 0)
            *(int*)((nint)b + 200L) = apiCreateObj(999u, 0, 0, 0);
    }

    /// <summary>
    /// When the flag at +208 is set, it zeroes the three progress fields at +748, +752 and +756 and
    /// stops video and audio playback on a nonzero handle at +200. It then pushes the value at +752
    /// to the progress display; that value is 0 when the fields were just reset. Finally it
    /// disables control 1112 and enables 1114 and 1117.
    /// </summary>
    internal static unsafe void StopVideoPlayback(CDlgVideoPlay* b)
    {
        if (*(int*)((nint)b + 208L) != 0)
        {
            *(int*)((nint)b + 748L) = 0;
            *(int*)((nint)b + 756L) = 0;
            *(int*)((nint)b + 752L) = 0;
            uint playback = (uint)(*(int*)((nint)b + 200L));
            if (playback != 0)
            {
                apiStopPlayback(playback);
                apiStopAudioPlayback(*(int*)((nint)b + 200L));
            }
        }
        UpdateVideoPlayProgress(b, *(int*)((nint)b + 752L));
        CWnd* ctrl = GetDialogItem((CWnd*)b, 1112);
        if (ctrl != null)
            EnableWnd(ctrl, 0);
        CWnd* ctrl2 = GetDialogItem((CWnd*)b, 1114);
        if (ctrl2 != null)
            EnableWnd(ctrl2, 1);
        CWnd* ctrl3 = GetDialogItem((CWnd*)b, 1117);
        if (ctrl3 != null)
            EnableWnd(ctrl3, 1);
    }

    /// <summary>
    /// Stops video and audio playback whenever the playback handle at +200 is nonzero, with no
    /// check of +208. It enables control 1112, disables 1114 and enables 1117, the reverse of
    /// StopVideoPlayback for the first two buttons.
    /// </summary>
    internal static unsafe void SwitchVideoPlayControls(CDlgVideoPlay* b)
    {
        uint playback = (uint)(*(int*)((nint)b + 200L));
        if (playback != 0)
        {
            apiStopPlayback(playback);
            apiStopAudioPlayback(*(int*)((nint)b + 200L));
        }
        CWnd* ctrl = GetDialogItem((CWnd*)b, 1112);
        if (ctrl != null)
            EnableWnd(ctrl, 1);
        CWnd* ctrl2 = GetDialogItem((CWnd*)b, 1114);
        if (ctrl2 != null)
            EnableWnd(ctrl2, 0);
        CWnd* ctrl3 = GetDialogItem((CWnd*)b, 1117);
        if (ctrl3 != null)
            EnableWnd(ctrl3, 1);
    }

    internal static unsafe CRuntimeClass* GetNiceSliderRuntimeClass()
    {
        return GetSliderRuntimeClass();
    }

    internal static unsafe AFX_MSGMAP* GetNiceSliderMessageMap(CNiceSliderCtrl* b)
    {
        return GetNiceSliderThisMessageMap();
    }

    /// <summary>
    /// Rebuilds a trackbar scroll notification and posts it to the parent as WM_HSCROLL (276), with
    /// the slider's handle as lParam. The high word of wParam carries the position from TBM_GETPOS
    /// (1024) and the low word carries nTBCode. Example: position 5 and code 4 give wParam
    /// 0x00050004. If the parent has no CWnd, nothing is posted.
    /// </summary>
    internal static unsafe void NotifySliderScroll(CNiceSliderCtrl* b, int nTBCode)
    {
        int sliderHwnd = *(int*)((nint)b + 32L);
        CWnd* parent = WndFromHandle(GetParent(sliderHwnd));
        if (parent != null)
        {
            int parentHwnd = *(int*)((nint)parent + 32L);
            uint wParam = unchecked((uint)((SendMessageW(sliderHwnd, 1024u, 0u, 0) << 16) | nTBCode));
            PostMessageW(parentHwnd, 276u, wParam, sliderHwnd);
        }
    }

    internal static void DoNothingHandler() { }

    /// <summary>
    /// Reads a saved rectangle from the start of the handler (left, top, right, bottom) and moves
    /// the frame to it with SWP_SHOWWINDOW (64). Width and height are computed as right minus left
    /// and bottom minus top. The saved rectangle is emptied afterwards, so a second call places the
    /// frame at an empty rectangle.
    /// </summary>
    internal static unsafe void EnterFullScreenMode(CFullScreenHandler* b, CFrameWnd* pFrame)
    {
        int top = *(int*)((nint)b + 4L);
        int left = *(int*)b;
        SetWndPos((CWnd*)pFrame, 0, left, top, *(int*)((nint)b + 8L) - left, *(int*)((nint)b + 12L) - top, 64u);
        SetRectEmpty((tagRECT*)b);
    }

    /// <summary>
    /// Reinterprets the rectangle as a point: its first two ints are left and top, so the result is
    /// the top-left corner.
    /// </summary>
    internal static unsafe CPoint* RectAsPoint(CRect* b)
    {
        return (CPoint*)b;
    }

    /// <summary>
    /// Allocates and constructs a 22432-byte main frame. If the constructor throws, the memory is
    /// freed; a null allocation returns null.
    /// </summary>
    internal static unsafe CObject* CreateMainFrame()
    {
        CMainFrame* v = (CMainFrame*)@new(22432u);
        bool constructed = false;
        CMainFrame* result;
        try
        {
            if (v != null)
            {
                result = ConstructMainFrame(v);
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&DeleteMemory), v);
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* GetMainFrameRuntimeClass()
    {
        return GetFrameWndRuntimeClass();
    }

    internal static unsafe AFX_MSGMAP* GetMainFrameMessageMap(CMainFrame* b)
    {
        return GetMainFrameThisMessageMap();
    }

    /// <summary>
    /// Fills the minimum tracking size (MINMAXINFO offsets 24 and 28) from the frame fields at
    /// +22424 and +22428. The maximum tracking size (offsets 32 and 36) is fixed at 400 wide by 718
    /// high, so the user cannot drag the frame larger.
    /// </summary>
    internal static unsafe void SetMainFrameMinMaxInfo(CMainFrame* b, tagMINMAXINFO* lpMMI)
    {
        *(int*)((nint)lpMMI + 24L) = *(int*)((nint)b + 22424L);
        *(int*)((nint)lpMMI + 28L) = *(int*)((nint)b + 22428L);
        *(int*)((nint)lpMMI + 32L) = 400;
        *(int*)((nint)lpMMI + 36L) = 718;
        CallDefaultWndProc((CWnd*)b);
    }

    internal static unsafe CP2PCamLiveForPCView* GetLiveView()
    {
        return g_P2PCamLiveForPCView;
    }

    internal static unsafe void ExchangeAboutDlgData(CAboutDlg* b, CDataExchange* pDX)
    {
    }

    internal static unsafe AFX_MSGMAP* GetAboutDlgMessageMap(CAboutDlg* b)
    {
        return GetAboutDlgThisMessageMap();
    }

    internal static unsafe CRuntimeClass* GetDocRuntimeClass()
    {
        return GetDocumentRuntimeClass();
    }

    /// <summary>
    /// Normalises the document's modified state to exactly 1 or 0.
    /// </summary>
    internal static unsafe int IsDocModified(CP2PCamLiveForPCDoc* b)
    {
        int result;
        if (IsDocumentModified((CDocument*)b) != 0)
        {
            result = 1;
        }
        else
        {
            result = 0;
        }
        return result;
    }

    internal static unsafe void SerializeLiveDoc(CP2PCamLiveForPCDoc* b, CArchive* ar)
    {
    }

    /// <summary>
    /// Writes the modified flag directly at +72, which GetDocModifiedFlag reads back.
    /// </summary>
    internal static unsafe void SetDocModifiedFlag(CDocument* b, int bModified)
    {
        *(int*)((nint)b + 72L) = bModified;
    }

    internal static unsafe int GetDocModifiedFlag(CDocument* b)
    {
        return *(int*)((nint)b + 72L);
    }

    /// <summary>
    /// Same construction pattern as CreateMainFrame for a 2396-byte view object.
    /// </summary>
    internal static unsafe CObject* CreateLiveView()
    {
        CP2PCamLiveForPCView* v = (CP2PCamLiveForPCView*)@new(2396u);
        bool constructed = false;
        CP2PCamLiveForPCView* result;
        try
        {
            if (v != null)
            {
                result = ConstructLiveView(v);
                constructed = true;
            }
            else
            {
                result = null;
                constructed = true;
            }
        }
        finally
        {
            if (!constructed)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>)(&DeleteMemory), v);
        }
        return (CObject*)result;
    }

    internal static unsafe CRuntimeClass* GetLiveViewRuntimeClass()
    {
        return GetViewRuntimeClass();
    }

    internal static unsafe AFX_MSGMAP* GetLiveViewMessageMap(CP2PCamLiveForPCView* b)
    {
        return GetLiveViewThisMessageMap();
    }

    /// <summary>
    /// ORs 0x06000000 (WS_CLIPSIBLINGS | WS_CLIPCHILDREN) into the style at offset 32 of
    /// CREATESTRUCTW. Painting the view then skips the areas of its child video windows.
    /// </summary>
    internal static unsafe int PreCreateLiveView(CP2PCamLiveForPCView* b, tagCREATESTRUCTW* cs)
    {
        *(int*)((nint)cs + 32L) = *(int*)((nint)cs + 32L) | 100663296;
        return ViewPreCreateWindow((CView*)b, cs);
    }

    /// <summary>
    /// Returns 1 without erasing, which tells Windows the background is handled; DrawLiveView
    /// paints the content.
    /// </summary>
    internal static unsafe int EraseLiveViewBackground(CP2PCamLiveForPCView* b, CDC* pDC)
    {
        return 1;
    }

    /// <summary>
    /// The video-window manager is embedded in the view at +96 and draws every video window into
    /// the DC.
    /// </summary>
    internal static unsafe void DrawLiveView(CP2PCamLiveForPCView* b, CDC* pDC)
    {
        DrawVideoWnds((CVideoWndMgr *)((nint)b + 96L), pDC);
    }

    /// <summary>
    /// Passes the click to the default handler only when the hit test returns a non-negative index,
    /// meaning the point lies on a video window.
    /// </summary>
    internal static unsafe void HandleLiveViewClick(CP2PCamLiveForPCView* b, uint nFlags, CPoint point)
    {
        if (HitTestVideoWnd((CVideoWndMgr *)((nint)b + 96L), point) >= 0)
            CallDefaultWndProc((CWnd*)b);
    }

    /// <summary>
    /// Treats the timer whose ID is stored at +2384 as one-shot: on a match it kills the timer,
    /// clears the stored ID so a late tick does not match, and runs the timeout handler. All ticks
    /// still reach the default handler.
    /// </summary>
    internal static unsafe void OnLiveViewTimer(CP2PCamLiveForPCView* b, uint nIDEvent)
    {
        uint timerId = (uint)(*(int*)((nint)b + 2384L));
        if (timerId == nIDEvent)
        {
            KillTimer(*(int*)((nint)b + 32L), timerId);
            *(int*)((nint)b + 2384L) = 0;
            HandleLiveViewTimeout(b);
        }
        CallDefaultWndProc((CWnd*)b);
    }

    internal static unsafe CRuntimeClass* GetVideoWndRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangePanelInternetData(CPanelInternetDev* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 156, (CWnd*)((byte*)b + 116L));
    }

    internal static unsafe AFX_MSGMAP* GetPanelInternetMessageMap(CPanelInternetDev* b)
    {
        return GetPanelInternetThisMessageMap();
    }

    /// <summary>
    /// Runs base dialog initialisation first, then sets up the device list before loading devices
    /// into it. It returns 1 so the default focus is applied.
    /// </summary>
    internal static unsafe int InitPanelInternet(CPanelInternetDev* b)
    {
        CallBaseInitDialog((CDialog*)b);
        InitPanelInternetList(b);
        LoadPanelInternetDevices(b);
        return 1;
    }

    internal static unsafe void OnPanelInternetShow(CPanelInternetDev* b)
    {
    }

    internal static unsafe void OnPanelInternetHide(CPanelInternetDev* b)
    {
    }

    /// <summary>
    /// Returns the module handle cached at +4, resolving it once from the name string at +12. It
    /// first asks for an already loaded module. Only if that fails does it call LoadLibraryW,
    /// setting the byte at +8 to 1 when the load succeeds. When both fail, 0 stays cached and the
    /// next call tries again.
    /// </summary>
    internal static unsafe HINSTANCE__* LoadModuleHandle(CDllIsolationWrapperBase* b)
    {
        if (*(int*)((nint)b + 4L) == 0)
        {
            CString* moduleName = (CString*)((byte*)b + 12L);
            int handle = (int)GetModuleHandleW(GetStringData(moduleName));
            *(int*)((nint)b + 4L) = handle;
            if (handle == 0)
            {
                int loadedHandle = (int)LoadLibraryW(GetStringData(moduleName));
                *(int*)((nint)b + 4L) = loadedHandle;
                *(sbyte*)((nint)b + 8L) = (sbyte)(loadedHandle != 0 ? 1 : 0);
            }
        }
        return unchecked((HINSTANCE__*)(*(int*)((nint)b + 4L)));
    }

    internal static unsafe void CleanupExceptionLink(AFX_EXCEPTION_LINK* b)
    {
        AfxTryCleanup();
    }

    /// <summary>
    /// Returns the int stored at +1776 of the device info.
    /// </summary>
    internal static unsafe int GetDevInfoValue(CDevInfo* b)
    {
        return *(int*)((nint)b + 1776L);
    }

    internal static unsafe CRuntimeClass* GetDevInfoRuntimeClass()
    {
        return GetDialogRuntimeClass();
    }

    internal static unsafe void ExchangePanelLocalData(CPanelLocalDev* b, CDataExchange* pDX)
    {
        DDX_Control(pDX, 156, (CWnd*)((byte*)b + 116L));
    }

    internal static unsafe AFX_MSGMAP* GetPanelLocalMessageMap(CPanelLocalDev* b)
    {
        return GetPanelLocalThisMessageMap();
    }

    internal static unsafe void OnPanelLocalShow(CPanelLocalDev* b, int bShow, uint nStatus)
    {
        CallDefaultWndProc((CWnd*)b);
    }

    internal static unsafe void HandlePanelLocalNotify(CPanelLocalDev* b, tagNMHDR* pNotifyStruct, int* pResult)
    {
    }

    internal static unsafe void InitPanelLocalView(CPanelLocalDev* b)
    {
        InitPanelLocalList(b);
    }

    internal static unsafe void ResetPanelLocalView(CPanelLocalDev* b)
    {
        ResetPanelLocalList(b);
    }

    internal static unsafe void UpdatePanelLocalStatus(CPanelLocalDev* b)
    {
        RefreshPanelLocalStatus(b);
    }

    internal static unsafe void ClearPanelLocalStatus(CPanelLocalDev* b)
    {
        ClearPanelLocalList(b);
    }

    internal static unsafe void ApplyPanelLocalSettings(CPanelLocalDev* b)
    {
        SavePanelLocalSettings(b);
    }

    /// <summary>
    /// Returns true when str1 sorts before str2 under CompareStrings; equal strings give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsStringLessThan(CString* str1, CString* str2)
    {
        return CompareStrings(str1, GetStringData(str2)) < 0;
    }

    /// <summary>
    /// Appends at the current element count read from +8, growing the array as needed, and returns
    /// the new element's index. Example: with 3 elements, the pointer goes to index 3 and 3 is
    /// returned.
    /// </summary>
    internal static unsafe int AppendPointer(CPtrArray* b, void* newElement)
    {
        int size = *(int*)((nint)b + 8L);
        SetPointerAtGrow(b, size, newElement);
        return size;
    }

    internal static unsafe AFX_MSGMAP* GetStaticExMessageMap(CStaticEx* b)
    {
        return GetStaticExThisMessageMap();
    }

    /// <summary>
    /// Returns a null brush, so the parent's default control colouring is used.
    /// </summary>
    internal static unsafe HBRUSH__* GetStaticExCtlBrush(CStaticEx* b, CDC* pDC, uint nCtlColor)
    {
        return null;
    }

    internal static unsafe void DrawStaticExItem(CStaticEx* b, tagDRAWITEMSTRUCT* e)
    {
    }

    /// <summary>
    /// On timer 5566, invalidates the whole control without erasing the background and forces an
    /// immediate repaint with UpdateWindow.
    /// </summary>
    internal static unsafe void OnStaticExTimer(CStaticEx* b, uint nIDEvent)
    {
        if (nIDEvent == 5566)
        {
            InvalidateRect(*(int*)((nint)b + 32L), null, 0);
            UpdateWindow(*(int*)((nint)b + 32L));
        }
        CallDefaultWndProc((CWnd*)b);
    }

    /// <summary>
    /// Returns 0 when the default creation succeeds and -1 when it returns -1: ~(-1) equals 0.
    /// </summary>
    internal static unsafe int CreateStaticEx(CStaticEx* b, tagCREATESTRUCTW* lpCreateStruct)
    {
        int result = -1;
        if (CallDefaultWndProc((CWnd*)b) != -1)
        {
            result = ~result;
        }
        return result;
    }

    /// <summary>
    /// Unwraps the brush handle at +4 of the CBrush, or passes null when no brush object is given,
    /// and fills the rectangle on the DC handle at +4.
    /// </summary>
    internal static unsafe void FillRectWithBrush(CDC* b, tagRECT* lpRect, CBrush* pBrush)
    {
        HBRUSH__* brush;
        brush = ((pBrush != null) ? ((HBRUSH__*)(*(int*)((nint)pBrush + 4L))) : null);
        FillRect(*(int*)((nint)b + 4L), lpRect, brush);
    }

    /// <summary>
    /// Creates a solid brush of the given colour and attaches it to the wrapper; the result of the
    /// attach is returned.
    /// </summary>
    internal static unsafe int AttachSolidBrush(CBrush* b, uint crColor)
    {
        return AttachGdiObject((CGdiObject*)b, (void*)CreateSolidBrush(crColor));
    }

    /// <summary>
    /// Registers FirstExitHandler to run at exit through the managed atexit list.
    /// </summary>
    internal static unsafe void RegisterFirstExitHandler()
    {
        _atexit_m((delegate*<void>)(&FirstExitHandler));
    }

    internal static unsafe void RegisterSecondExitHandler()
    {
        _atexit_m((delegate*<void>)(&SecondExitHandler));
    }

    /// <summary>
    /// Reads the completion's user state as a string and its error, and discards both; the cast
    /// throws if the state is a non-string object.
    /// </summary>
    internal static void OnAsyncOperationCompleted(object sender, AsyncCompletedEventArgs e)
    {
        _ = (string)e.UserState;
        _ = e.Error;
    }

    /// <summary>
    /// Sets the thread UI language and locale to the same language ID: 0 gives 1033 (English,
    /// United States), 1 gives 1028 (Chinese, Taiwan), 2 gives 2052 (Chinese, PRC) and 3 gives 1041
    /// (Japanese). Any other value falls back to 1033.
    /// </summary>
    internal static unsafe void ApplyLanguage(CSysSettings* b, int nLangID)
    {
        switch (nLangID)
        {
            case 0:
                SetThreadUILanguage(1033);
                SetThreadLocale(1033u);
                break;
            case 1:
                SetThreadUILanguage(1028);
                SetThreadLocale(1028u);
                break;
            case 2:
                SetThreadUILanguage(2052);
                SetThreadLocale(2052u);
                break;
            case 3:
                SetThreadUILanguage(1041);
                SetThreadLocale(1041u);
                break;
            default:
                SetThreadUILanguage(1033);
                SetThreadLocale(1033u);
                break;
        }
    }

    /// <summary>
    /// Creates a pen from style, width and colour and attaches it to the wrapper.
    /// </summary>
    internal static unsafe int AttachPen(CPen* b, int nPenStyle, int nWidth, uint crColor)
    {
        return AttachGdiObject((CGdiObject*)b, (void*)CreatePen(nPenStyle, nWidth, crColor));
    }

    /// <summary>
    /// Stores the rectangle at +104 as left, top, right and bottom, so right = nX + nW and bottom =
    /// nY + nH. The owner window at +8 is moved only when it exists and has a window handle. Flags
    /// 68 are SWP_NOZORDER | SWP_SHOWWINDOW.
    /// </summary>
    internal static unsafe void SetVideoWindowRect(CVideo* b, int nX, int nY, int nW, int nH)
    {
        SetRect((tagRECT*)((nint)b + 104L), nX, nY, nX + nW, nY + nH);
        CWnd* owner = (CWnd*)(*(int*)((nint)b + 8L));
        if (owner != null && *(int*)((nint)owner + 32L) != 0)
            SetWndPos(owner, 0, nX, nY, nW, nH, 68u);
    }

    /// <summary>
    /// A zero dimension keeps the stored value at +184 (width) or +188 (height). Example: (0, 720)
    /// leaves the width unchanged and sets the height to 720.
    /// </summary>
    internal static unsafe void SetVideoFrameSize(CVideo* b, uint nW, uint nH)
    {
        uint width = (nW > 0u) ? nW : (uint)(*(int*)((nint)b + 184L));
        *(int*)((nint)b + 184L) = (int)width;
        uint height = (nH > 0u) ? nH : (uint)(*(int*)((nint)b + 188L));
        *(int*)((nint)b + 188L) = (int)height;
    }

    /// <summary>
    /// Maps the rate code to a sample rate in Hz. Codes 1 to 8 run from 11025 to 48000, and 0 or
    /// any code above 8 gives 8000.
    /// </summary>
    internal static unsafe double GetAudioSampleRate(CVideo* b, byte flag)
    {
        switch (flag)
        {
            case 1:
                return 11025d;
            case 2:
                return 12000d;
            case 3:
                return 16000d;
            case 4:
                return 22050d;
            case 5:
                return 24000d;
            case 6:
                return 32000d;
            case 7:
                return 44100d;
            case 8:
                return 48000d;
            default:
                return 8000d;
        }
    }

    internal static unsafe void FreeGdiplusMemory(void* in_pVoid)
    {
        GdipFree(in_pVoid);
    }

    /// <summary>
    /// Only when a bitmap handle is present: resets the image fields (the one at +32 to -1, the
    /// rest and the two flag bytes to 0) and then deletes the GDI object. An image with no handle
    /// is left untouched.
    /// </summary>
    internal static unsafe void ReleaseImageBitmap(ATL.CImage* b)
    {
        int handle = *(int*)((nint)b + 4L);
        if (handle != 0)
        {
            *(int*)((nint)b + 4L) = 0;
            *(int*)((nint)b + 8L) = 0;
            *(int*)((nint)b + 12L) = 0;
            *(int*)((nint)b + 16L) = 0;
            *(int*)((nint)b + 24L) = 0;
            *(int*)((nint)b + 20L) = 0;
            *(int*)((nint)b + 32L) = -1;
            *(sbyte*)((nint)b + 29L) = 0;
            *(sbyte*)((nint)b + 28L) = 0;
            DeleteObject((void*)handle);
        }
    }

    /// <summary>
    /// Resets the same fields as ReleaseImageBitmap but does not delete the bitmap. The returned
    /// handle passes to the caller, who must free it. An empty image returns 0.
    /// </summary>
    internal static unsafe HBITMAP__* DetachImageBitmap(ATL.CImage* b)
    {
        int handle = *(int*)((nint)b + 4L);
        *(int*)((nint)b + 4L) = 0;
        *(int*)((nint)b + 8L) = 0;
        *(int*)((nint)b + 12L) = 0;
        *(int*)((nint)b + 16L) = 0;
        *(int*)((nint)b + 24L) = 0;
        *(int*)((nint)b + 20L) = 0;
        *(int*)((nint)b + 32L) = -1;
        *(sbyte*)((nint)b + 29L) = 0;
        *(sbyte*)((nint)b + 28L) = 0;
        return (HBITMAP__*)handle;
    }

    /// <summary>
    /// Fits the video picture into the given rectangle and rebuilds the letterbox region. The
    /// region at +2380 first gets the full rectangle. Two pixels are then trimmed from each side,
    /// and the rectangle is narrowed or shortened to the frame's aspect ratio from width +36 and
    /// height +40. The rectangle is written back to the caller as the picture's area.
    /// </summary>
    internal static unsafe void UpdateVideoWndClipRegion(CVideoWnd* b, CRect* in_outRect)
    {
        SetRectRgn(*(int*)((nint)b + 2380L), *(int*)in_outRect, *(int*)((nint)in_outRect + 4L), *(int*)((nint)in_outRect + 8L), *(int*)((nint)in_outRect + 12L));
        *(int*)in_outRect = *(int*)in_outRect + 2;
        int left = *(int*)in_outRect;
        *(int*)((nint)in_outRect + 8L) = *(int*)((nint)in_outRect + 8L) - 2;
        int right = *(int*)((nint)in_outRect + 8L);
        int width = right - left;
        int bottom = *(int*)((nint)in_outRect + 12L);
        int top = *(int*)((nint)in_outRect + 4L);
        int height = bottom - top;
        float rectRatio = (float)width / (float)height;

        uint frameHeight = (uint)(*(int*)((nint)b + 40L));
        // Falls back to 16:9 when the frame height is zero or the computed ratio is not positive.
        float frameRatio = 1.7777778f;
        if (frameHeight > 0u)
        {
            float ratio = (float)(uint)(*(int*)((nint)b + 36L)) / (float)frameHeight;
            if (ratio > 0f)
                frameRatio = ratio;
        }

        int margin;
        // A wider window keeps its height and centres a narrower picture. Example: 644x300 trimmed
        // to 640x300 (ratio 2.13) with a 1280x720 frame gives 1280*300/720 = 533 wide. The margin
        // is (640-533)/2 = 53, so left becomes 55 and right 589.
        if (rectRatio > frameRatio)
        {
            if (frameHeight > 0u)
                margin = (int)((uint)(*(int*)((nint)b + 36L) * height) / frameHeight);
            else
                margin = height * 160 / 90;
            margin = (width - margin) / 2;
            if (margin < 0)
                margin = 0;
            *(int*)in_outRect = left + margin;
            *(int*)((nint)in_outRect + 8L) = right - margin;
        }
        else
        {
            // A taller or equal window keeps its width and centres a shorter picture, computing
            // the height as frameHeight*width/frameWidth; 90/160 is used when the frame width is
            // zero. A negative margin is clamped to 0, so the picture never grows past the window.
            uint frameWidth = (uint)(*(int*)((nint)b + 36L));
            if (frameWidth > 0u)
                margin = (int)((uint)((int)frameHeight * width) / frameWidth);
            else
                margin = width * 90 / 160;
            margin = (height - margin) / 2;
            if (margin < 0)
                margin = 0;
            *(int*)((nint)in_outRect + 4L) = top + margin;
            *(int*)((nint)in_outRect + 12L) = bottom - margin;
        }

        // The picture rectangle goes into the region at +2364. XOR-combining it with the full
        // rectangle already in +2380 leaves only the border bands outside the picture. The handles
        // at +2364 and +2380 sit 4 bytes into the CRgn objects at +2360 and +2376.
        SetRectRgn(*(int*)((nint)b + 2364L), *(int*)in_outRect, *(int*)((nint)in_outRect + 4L), *(int*)((nint)in_outRect + 8L), *(int*)((nint)in_outRect + 12L));
        CRgn* videoRgn = (CRgn*)((nint)b + 2360L);
        CRgn* clipRgn = (CRgn*)((nint)b + 2376L);
        HRGN__* videoRegion = (videoRgn != null) ? ((HRGN__*)(*(int*)((nint)videoRgn + 4L))) : null;
        HRGN__* clipRegion = (clipRgn != null) ? ((HRGN__*)(*(int*)((nint)clipRgn + 4L))) : null;
        CombineRgn(*(int*)((nint)b + 2380L), clipRegion, videoRegion, 3);
    }

    /// <summary>
    /// Redraws only when the field at +8 is nonzero.
    /// </summary>
    internal static unsafe void RefreshVideoWnd(CVideoWnd* b)
    {
        if (*(int*)((nint)b + 8L) != 0)
            RedrawVideoWnd(b, 0);
    }

    /// <summary>
    /// Copies the window's stored rectangle at +2408 into rcOut.
    /// </summary>
    internal static unsafe void GetVideoWndRect(CVideoWnd* b, tagRECT* rcOut)
    {
        CopyRect(rcOut, (tagRECT*)((nint)b + 2408L));
    }

    /// <summary>
    /// Unwraps the brush and region handles at +4 of their wrappers, using null for a missing
    /// wrapper, and returns FillRgn's result on the DC handle.
    /// </summary>
    internal static unsafe int FillRegionWithBrush(CDC* b, CRgn* pRgn, CBrush* pBrush)
    {
        HBRUSH__* brush;
        HRGN__* region;
        brush = ((pBrush != null) ? ((HBRUSH__*)(*(int*)((nint)pBrush + 4L))) : null);
        region = ((pRgn != null) ? ((HRGN__*)(*(int*)((nint)pRgn + 4L))) : null);
        return FillRgn(*(int*)((nint)b + 4L), region, brush);
    }

    /// <summary>
    /// Combines pRgn1 and pRgn2 into this region in that order using the given mode. A null wrapper
    /// becomes a null handle, and CombineRgn's region-type result is returned.
    /// </summary>
    internal static unsafe int CombineRegions(CRgn* b, CRgn* pRgn1, CRgn* pRgn2, int nCombineMode)
    {
        HRGN__* region;
        HRGN__* region2;
        region = ((pRgn2 != null) ? ((HRGN__*)(*(int*)((nint)pRgn2 + 4L))) : null);
        region2 = ((pRgn1 != null) ? ((HRGN__*)(*(int*)((nint)pRgn1 + 4L))) : null);
        return CombineRgn(*(int*)((nint)b + 4L), region2, region, nCombineMode);
    }

    /// <summary>
    /// Resets this region's handle to the rectangle's left, top, right and bottom.
    /// </summary>
    internal static unsafe void SetRegionFromRect(CRgn* b, tagRECT* lpRect)
    {
        SetRectRgn(*(int*)((nint)b + 4L), *(int*)lpRect, *(int*)((nint)lpRect + 4L), *(int*)((nint)lpRect + 8L), *(int*)((nint)lpRect + 12L));
    }
}
