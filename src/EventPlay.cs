// CDlgEventPlay: descriptor, message map and the start of its device callbacks.
internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetEventPlayClass()
    {
        var c = Mfc.NewClass("CDlgEventPlay", 996, &GetDlgEventPlayRuntimeClass, map: (delegate*<CDlgEventPlay*, AFX_MSGMAP*>)&GetDlgEventPlayMessageMap,
            ddx: (delegate*<CDlgEventPlay*, CDataExchange*, void>)&DoDataExchangeEventPlay, init: (delegate*<CDlgEventPlay*, int>)&OnInitEventPlay);
        Mfc.Template(c, 300, 1208, 3, 0, 1144, 5, 0, 1125, 1, 0);
        return c;
    }

    private static AFX_MSGMAP* eventPlayMap;

    internal static AFX_MSGMAP* GetEventPlayStaticMessageMap() => eventPlayMap != null ? eventPlayMap : eventPlayMap = Mfc.Map(null,
        new Entry(78, unchecked((uint)-16), 1144, 0, AfxSig.v_NMHDR, (delegate*<CDlgEventPlay*, tagNMHDR*, int*, void>)&OnEventPlayNotify),
        new Entry(2, AfxSig.v_v, (delegate*<CDlgEventPlay*, void>)&OnEventPlayDestroy),
        new Entry(1034, AfxSig.l_wl, (delegate*<CDlgEventPlay*, uint, int, int>)&OnEventPlayProgress));

    /// <summary>Message 1034, posted by the frame callback: the slider (1144) shows the elapsed time at +956.</summary>
    internal static int OnEventPlayProgress(CDlgEventPlay* b, uint wParam, int lParam)
        => SendMessageW(*(int*)((byte*)b + 248), 1029u, 1u, *(int*)((byte*)b + 956));

    /// <summary>The video, a device object at +404 with the status and frame callbacks taking the
    /// dialog, and the frame gate at +124 opened.</summary>
    internal static int OnInitEventPlay(CDlgEventPlay* b)
    {
        CallBaseInitDialog((CDialog*)b);
        CreateEventVideo(b);
        int device = *(int*)((byte*)b + 404) = apiCreateObj(999u, 0, 0, 0);
        apiSetCallbacks(device, &HandleConnectionStatus, &HandleVideoFrame, null, b, 0u);
        *(int*)((byte*)b + 124) = 1;
        return 1;
    }

    /// <summary>Sets the closing flag at +992: later statuses are ignored.</summary>
    internal static void OnEventPlayDestroy(CDlgEventPlay* b)
    {
        *(int*)((byte*)b + 992) = 1;
        CallDefaultWndProc((CWnd*)b);
    }
}
