// CButtonST's descriptor and message map.
internal unsafe partial class Module1
{
    /// <summary>The button's descriptor: its map, and InitButtonStyle as PreSubclassWindow.</summary>
    internal static CRuntimeClass* GetButtonSTClass()
        => Mfc.NewClass("CButtonST", 2124, &GetButtonRuntimeClass, map: (delegate*<CButtonST*, AFX_MSGMAP*>)&GetMessageMap,
            subclass: (delegate*<CButtonST*, void>)&InitButtonStyle);

    private static AFX_MSGMAP* buttonSTMap;

    internal static AFX_MSGMAP* dfg() => buttonSTMap != null ? buttonSTMap : buttonSTMap = Mfc.Map(null,
        new Entry(Mfc.WM_REFLECT_BASE + 273, 0, 0, 0, AfxSig.b_v, (delegate*<CButtonST*, int>)&OnButtonClicked),
        new Entry(Mfc.WM_REFLECT_BASE + 0x135, AfxSig.hbr_D_u, (delegate*<CButtonST*, CDC*, uint, HBRUSH__*>)&GetBackgroundBrush),
        new Entry(135, AfxSig.b_v, (delegate*<CButtonST*, uint>)&GetButtonStyleFlags),
        new Entry(0x15, AfxSig.v_v, (delegate*<CButtonST*, void>)&InitColors),
        new Entry(241, AfxSig.l_wl, (delegate*<CButtonST*, uint, int, int>)&SetHoverState),
        new Entry(240, AfxSig.l_wl, (delegate*<CButtonST*, uint, int, int>)&GetHoverState),
        new Entry(0x120, AfxSig.l_u_u_M, (delegate*<CButtonST*, uint, uint, CMenu*, int>)&HandleMenuChar),
        new Entry(10, AfxSig.v_i, (delegate*<CButtonST*, int, void>)&HandleEnableChange),
        new Entry(8, AfxSig.v_W, (delegate*<CButtonST*, CWnd*, void>)&OnSetFocusReset),
        new Entry(6, AfxSig.v_u_W_b, (delegate*<CButtonST*, uint, CWnd*, int, void>)&OnActivateReset),
        new Entry(533, AfxSig.v_v, (delegate*<CButtonST*, void>)&OnCaptureLostReset),
        new Entry(32, AfxSig.i_W_u_u, (delegate*<CButtonST*, CWnd*, uint, uint, int>)&OnSetCursorOverride),
        new Entry(675, AfxSig.l_wl, (delegate*<CButtonST*, uint, int, int>)&OnTimerClear));

    /// <summary>The reflected click: a check-box button flips its own check state through
    /// BM_SETCHECK before its owner's handler runs.</summary>
    internal static int OnButtonClicked(CButtonST* button)
    {
        if (button->m_bIsFlat != 0) SendMessageW(button->m_hWnd, 241, button->m_bHover != 0 ? 0u : 1u, 0);
        return 0;
    }
}
