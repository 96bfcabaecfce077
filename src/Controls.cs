// CButtonPv, CStaticEx: descriptors and message maps; CButtonPv's press; CGuiFace's background.
internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetButtonPvClass()
        => Mfc.NewClass("CButtonPv", 100, &GetButtonRuntimeClass, map: (delegate*<CButtonPv*, AFX_MSGMAP*>)&GetButtonMessageMap);

    internal static CRuntimeClass* GetStaticExClass()
        => Mfc.NewClass("CStaticEx", 84, &GetWndRuntimeClass, map: (delegate*<CStaticEx*, AFX_MSGMAP*>)&GetStaticExMessageMap);

    private static AFX_MSGMAP* buttonPvMap, staticExMap;

    internal static AFX_MSGMAP* GetButtonStaticMessageMap() => buttonPvMap != null ? buttonPvMap : buttonPvMap = Mfc.Map(null,
        new Entry(20, AfxSig.b_D, (delegate*<CButtonPv*, CDC*, int>)&OnEraseBackgroundButton),
        new Entry(513, AfxSig.v_u_pt, (delegate*<CButtonPv*, uint, CPoint, void>)&OnLButtonDownButton),
        new Entry(8, AfxSig.v_W, (delegate*<CButtonPv*, CWnd*, void>)&OnKillFocusButton));

    internal static AFX_MSGMAP* GetStaticExThisMessageMap() => staticExMap != null ? staticExMap : staticExMap = Mfc.Map(null,
        new Entry(Mfc.WM_REFLECT_BASE + 0x138, AfxSig.hbr_D_u, (delegate*<CStaticEx*, CDC*, uint, HBRUSH__*>)&GetStaticExCtlBrush),
        new Entry(Mfc.WM_REFLECT_BASE + 43, AfxSig.v_DRAW, (delegate*<CStaticEx*, tagDRAWITEMSTRUCT*, void>)&DrawStaticExItem),
        new Entry(275, AfxSig.v_u, (delegate*<CStaticEx*, uint, void>)&OnStaticExTimer),
        new Entry(1, AfxSig.i_CREATE, (delegate*<CStaticEx*, tagCREATESTRUCTW*, int>)&CreateStaticEx));

    /// <summary>The first press: the button tracks the mouse (+92) and takes the capture.</summary>
    internal static void HandleButtonPress(CButtonPv* button)
    {
        *(int*)((byte*)button + 92) = 1;
        SetCapture(*(int*)((byte*)button + 32));
        InvalidateRect(*(int*)((byte*)button + 32), null, 0);
    }

    /// <summary>The window takes the background's size; 0 without a bitmap or a window.</summary>
    internal static int FitWindowToBitmap(CGuiFace* face, CWnd* wnd, CBitmap* bitmap)
    {
        int* bm = stackalloc int[6];
        return GetObjectW((void*)bitmap->m_hObject, 24, bm) == 0 ? 0 : SetWindowPos(wnd->m_hWnd, 0, 0, 0, bm[1], bm[2], 6);
    }

    /// <summary>The face's memory DC (+16), made once: the source of its blits.</summary>
    internal static int CreateFaceMemoryDc(CGuiFace* face, CWnd* wnd, CBitmap* bitmap)
    {
        int* dc = (int*)((byte*)face + 16);
        if (*dc == 0) *dc = (int)CreateCompatibleDC(null);
        return *dc;
    }

    /// <summary>The background is selected into the memory DC.</summary>
    internal static int SelectFaceBitmap(CGuiFace* face, CBitmap* bitmap)
    {
        SelectObject((HDC__*)*(int*)((byte*)face + 16), (void*)bitmap->m_hObject);
        return 1;
    }
}
