// CDlgVideoPlay (its CNiceSliderCtrl at +212, control 1113) and the slider's message map.
internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetVideoPlayClass()
    {
        // The class describes a 760-byte CDlgVideoPlay built on the dialog class, with the data
        // exchange, init and construct hooks given here and the message map from
        // GetVideoPlayMessageMap.
        var c = Mfc.NewClass("CDlgVideoPlay", 760, &GetDialogRuntimeClass, map: (delegate*<CDlgVideoPlay*, AFX_MSGMAP*>)&GetVideoPlayMessageMap,
            ddx: (delegate*<CDlgVideoPlay*, CDataExchange*, void>)&ExchangeVideoPlayData, init: (delegate*<CDlgVideoPlay*, int>)&OnInitVideoPlay,
            construct: (delegate*<CDlgVideoPlay*, CDlgVideoPlay*>)&ConstructVideoPlay);
        // Template 301 lists the controls 1112, 1114, 1117 and 1113, which include the command IDs
        // and slider ID that the message map routes.
        Mfc.Template(c, 301, 1112, 1, 0, 1114, 1, 0, 1117, 1, 0, 1113, 5, 0);
        return c;
    }

    internal static CRuntimeClass* GetNiceSliderClass()
        => Mfc.NewClass("CNiceSliderCtrl", 84, &GetNiceSliderRuntimeClass, map: (delegate*<CNiceSliderCtrl*, AFX_MSGMAP*>)&GetNiceSliderMessageMap);

    internal static CDlgVideoPlay* ConstructVideoPlay(CDlgVideoPlay* b)
    {
        // The slider embedded at +212 gets its class before the dialog does, so it is a
        // CNiceSliderCtrl by the time OnInitVideoPlay subclasses control 1113 onto it.
        Mfc.SetClass((byte*)b + 212, GetNiceSliderClass());
        return (CDlgVideoPlay*)Mfc.SetClass(b, GetVideoPlayClass());
    }

    internal static int OnInitVideoPlay(CDlgVideoPlay* b)
    {
        // The base InitDialog runs first, so that control 1113 exists when it is subclassed.
        CallBaseInitDialog((CDialog*)b);
        SubclassDialogItem((CWnd*)((byte*)b + 212), 1113u, (CWnd*)b);
        InitVideoPlayDialog(b);
        return 1;
    }

    /// <summary>
    /// Each map is built on first request and then reused by every later call.
    /// </summary>
    private static AFX_MSGMAP* videoPlayMap, niceSliderMap;

    /// <summary>
    /// WM_COMMAND from 1112 and 1114 goes to stop and switch, WM_NOTIFY with code -16
    /// (NM_RELEASEDCAPTURE) from slider 1113 goes to the notify handler, and WM_DESTROY resets the
    /// state.
    /// </summary>
    internal static AFX_MSGMAP* GetVideoPlayThisMessageMap() => videoPlayMap != null ? videoPlayMap : videoPlayMap = Mfc.Map(null,
        new Entry(273, 0, 1112, 0, AfxSig.v_v, (delegate*<CDlgVideoPlay*, void>)&StopVideoPlayback),
        new Entry(273, 0, 1114, 0, AfxSig.v_v, (delegate*<CDlgVideoPlay*, void>)&SwitchVideoPlayControls),
        new Entry(78, unchecked((uint)-16), 1113, 0, AfxSig.v_NMHDR, (delegate*<CDlgVideoPlay*, tagNMHDR*, int*, void>)&HandleVideoPlayNotify),
        new Entry(2, AfxSig.v_v, (delegate*<CDlgVideoPlay*, void>)&ResetVideoPlayState));

    /// <summary>Releasing the mouse on the slider tells the parent its position.</summary>
    internal static AFX_MSGMAP* GetNiceSliderThisMessageMap() => niceSliderMap != null ? niceSliderMap : niceSliderMap = Mfc.Map(null,
        new Entry(514, AfxSig.v_u_pt, (delegate*<CNiceSliderCtrl*, uint, CPoint, void>)&OnNiceSliderLButtonUp));

    /// <summary>WM_LBUTTONUP: the scroll notice with TB_THUMBPOSITION, then the default handling.</summary>
    internal static void OnNiceSliderLButtonUp(CNiceSliderCtrl* b, uint nFlags, CPoint point)
    {
        NotifySliderScroll(b, 4);
        CallDefaultWndProc((CWnd*)b);
    }

    /// <summary>Frees the video at +196 with its window object and zeroes the positions; the
    /// playback object at +200 is kept.</summary>
    internal static void ClearVideoPlay(CDlgVideoPlay* b)
    {
        int video = *(int*)((byte*)b + 196);
        // A zero video means there is nothing to free, but the field and the three positions are
        // still zeroed below.
        if (video != 0)
        {
            int owner = *(int*)(video + 8);
            // The owner's handle at +32 is destroyed before its object is deleted, and the owner
            // goes before the video that holds it.
            DestroyWindow(*(int*)(owner + 32));
            delete((void*)owner);
            delete((void*)video);
        }
        *(int*)((byte*)b + 196) = 0;
        *(int*)((byte*)b + 748) = *(int*)((byte*)b + 752) = *(int*)((byte*)b + 756) = 0;
    }

    /// <summary>Moves the slider's thumb (TBM_SETPOS, redraw) to the position.</summary>
    internal static void UpdateVideoPlayProgress(CDlgVideoPlay* b, int position)
        => SendMessageW(*(int*)((byte*)b + 244), 1029u, 1u, position);
}
