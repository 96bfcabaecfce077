// The docking bars: CSizingControlBar, CDockPageBar, CMyDockPageBar and the auto-hide CAHFloatWnd.
internal unsafe partial class Module1
{
    /// <summary>
    /// CSizingControlBar is built on the control bar runtime class. It is the base of CDockPageBar
    /// below.
    /// </summary>
    internal static CRuntimeClass* GetSizingBarClass()
        => Mfc.NewClass("CSizingControlBar", 244, &GetControlBarRuntimeClass, map: (delegate*<CSizingControlBar*, AFX_MSGMAP*>)&GetSizingBarMessageMap);

    /// <summary>
    /// The base getter is GetSizingBarClass, so CDockPageBar is derived from CSizingControlBar in
    /// this file.
    /// </summary>
    internal static CRuntimeClass* GetDockPageBarClass()
        => Mfc.NewClass("CDockPageBar", 400, &GetSizingBarClass, map: (delegate*<CDockPageBar*, AFX_MSGMAP*>)&GetDockPageBarMessageMap);

    /// <summary>
    /// Its base comes from GetPageBarRuntimeClass, not directly from GetDockPageBarClass. Its
    /// message map is still chained to CDockPageBar's.
    /// </summary>
    internal static CRuntimeClass* GetMyDockPageBarClass()
        => Mfc.NewClass("CMyDockPageBar", 400, &GetPageBarRuntimeClass, map: (delegate*<CMyDockPageBar*, AFX_MSGMAP*>)&GetMyDockPageBarMessageMap);

    internal static CRuntimeClass* GetFloatWndClass()
        => Mfc.NewClass("CAHFloatWnd", 216, &GetWndRuntimeClass, map: (delegate*<CAHFloatWnd*, AFX_MSGMAP*>)&GetFloatWndMessageMap);

    /// <summary>
    /// Each field caches one map after it is first built.
    /// </summary>
    private static AFX_MSGMAP* sizingBarMap, dockPageBarMap, myDockPageBarMap, floatWndMap;

    /// <summary>
    /// The root map in this chain, with no base: WM_CREATE (1), WM_SETTEXT (12),
    /// WM_WINDOWPOSCHANGING (70), WM_SETTINGCHANGE (26) and WM_SIZE (5).
    /// </summary>
    internal static AFX_MSGMAP* GetSizingBarThisMessageMap() => sizingBarMap != null ? sizingBarMap : sizingBarMap = Mfc.Map(null,
        new Entry(1, AfxSig.i_CREATE, (delegate*<CSizingControlBar*, tagCREATESTRUCTW*, int>)&OnSizingBarCreate),
        new Entry(12, AfxSig.l_wl, (delegate*<CSizingControlBar*, uint, int, int>)&OnSizingBarSetText),
        new Entry(70, AfxSig.v_POS, (delegate*<CSizingControlBar*, tagWINDOWPOS*, void>)&OnSizingBarWindowPosChanging),
        new Entry(26, AfxSig.v_u_sz, (delegate*<CSizingControlBar*, uint, char*, void>)&OnSizingBarSettingChange),
        new Entry(5, AfxSig.v_u_i_i, (delegate*<CSizingControlBar*, uint, int, int, void>)&OnSizingBarSize));

    /// <summary>
    /// Chained to the sizing bar's map, so messages not listed here fall through to it. Its own
    /// WM_CREATE handler forwards to OnSizingBarCreate, and 162 (WM_NCLBUTTONUP) is added.
    /// </summary>
    internal static AFX_MSGMAP* GetDockPageBarThisMessageMap() => dockPageBarMap != null ? dockPageBarMap : dockPageBarMap = Mfc.Map(&GetSizingBarThisMessageMap,
        new Entry(1, AfxSig.i_CREATE, (delegate*<CDockPageBar*, tagCREATESTRUCTW*, int>)&OnDockPageBarCreate),
        new Entry(162, AfxSig.v_u_pt, (delegate*<CDockPageBar*, uint, CPoint, void>)&OnDockPageBarLButtonUp));

    /// <summary>
    /// Chained to CDockPageBar's map, which is chained to the sizing bar's. Only WM_CREATE is
    /// overridden here, so every other message resolves through the two maps below it.
    /// </summary>
    internal static AFX_MSGMAP* GetMyDockPageBarThisMessageMap() => myDockPageBarMap != null ? myDockPageBarMap : myDockPageBarMap = Mfc.Map(&GetDockPageBarThisMessageMap,
        new Entry(1, AfxSig.i_CREATE, (delegate*<CMyDockPageBar*, tagCREATESTRUCTW*, int>)&OnMyDockPageBarCreate));

    /// <summary>
    /// Stands alone with no base: WM_SIZE (5), WM_MOUSEACTIVATE (33), WM_NCLBUTTONUP (162),
    /// WM_NCMOUSEMOVE (160), WM_SHOWWINDOW (24) and WM_GETMINMAXINFO (36).
    /// </summary>
    internal static AFX_MSGMAP* GetFloatWndThisMessageMap() => floatWndMap != null ? floatWndMap : floatWndMap = Mfc.Map(null,
        new Entry(5, AfxSig.v_u_i_i, (delegate*<CAHFloatWnd*, uint, int, int, void>)&OnFloatWndSize),
        new Entry(33, AfxSig.i_W_u_u, (delegate*<CAHFloatWnd*, CWnd*, uint, uint, int>)&OnFloatWndMouseActivate),
        new Entry(162, AfxSig.v_u_pt, (delegate*<CAHFloatWnd*, uint, CPoint, void>)&OnFloatWndLButtonUp),
        new Entry(160, AfxSig.v_u_pt, (delegate*<CAHFloatWnd*, uint, CPoint, void>)&UpdateHitTestState),
        new Entry(24, AfxSig.v_b_u, (delegate*<CAHFloatWnd*, int, uint, void>)&OnFloatWndActivate),
        new Entry(36, AfxSig.v_MMI, (delegate*<CAHFloatWnd*, tagMINMAXINFO*, void>)&OnFloatWndGetMinMaxInfo));

    /// <summary>CDockPageBar::OnCreate: the sizing bar's create.</summary>
    internal static int OnDockPageBarCreate(CDockPageBar* bar, tagCREATESTRUCTW* cs) => OnSizingBarCreate((CSizingControlBar*)bar, cs);

    /// <summary>The pin of a docked page bar: the bar leaves its frame to auto-hide.</summary>
    internal static void AutoHideDockPageBar(CDockPageBar* bar) => ShowControlBar(*(int*)((byte*)bar + 140), (CControlBar*)bar, 0, 0);

    /// <summary>The pin of the auto-hide window: its bar (the address it keeps) is shown in its frame again.</summary>
    internal static void RestoreAutoHideBar(int wnd) => ShowControlBar(*(int*)(wnd + 140), (CControlBar*)wnd, 1, 0);
}
