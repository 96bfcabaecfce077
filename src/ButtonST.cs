// CButtonST's descriptor, message map, bitmaps and border.
internal unsafe partial class Module1
{
    /// <summary>The button's descriptor: its map, and InitButtonStyle as PreSubclassWindow.</summary>
    internal static CRuntimeClass* GetButtonSTClass()
        => Mfc.NewClass("CButtonST", 2124, &GetButtonRuntimeClass, map: (delegate*<CButtonST*, AFX_MSGMAP*>)&GetMessageMap,
            subclass: (delegate*<CButtonST*, void>)&InitButtonStyle);

    private static AFX_MSGMAP* buttonSTMap;

    internal static AFX_MSGMAP* GetButtonSTThisMessageMap() => buttonSTMap != null ? buttonSTMap : buttonSTMap = Mfc.Map(null,
        new Entry(Mfc.WM_REFLECT_BASE + 273, 0, 0, 0, AfxSig.b_v, (delegate*<CButtonST*, int>)&OnButtonClicked),
        new Entry(Mfc.WM_REFLECT_BASE + 0x135, AfxSig.hbr_D_u, (delegate*<CButtonST*, CDC*, uint, HBRUSH__*>)&GetBackgroundBrush),
        new Entry(135, AfxSig.b_v, (delegate*<CButtonST*, uint>)&OnGetDlgCode),
        new Entry(0x15, AfxSig.v_v, (delegate*<CButtonST*, void>)&InitColors),
        new Entry(241, AfxSig.l_wl, (delegate*<CButtonST*, uint, int, int>)&OnSetCheck),
        new Entry(240, AfxSig.l_wl, (delegate*<CButtonST*, uint, int, int>)&OnGetCheck),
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
        if (button->m_bIsCheckBox != 0) SendMessageW(button->m_hWnd, 241, button->m_nCheck != 0 ? 0u : 1u, 0);
        return 0;
    }

    /// <summary>SetBitmaps from handles: the in, out and disabled images each keep handle, width,
    /// height and transparent mask at +160, 16 bytes apart (a null handle leaves its image empty).
    /// Returns 0, or 1 without an in image or when a mask can't be made.</summary>
    internal static uint SetBitmaps(CButtonST* button, HBITMAP__* bitmapIn, uint transIn, HBITMAP__* bitmapOut, uint transOut, HBITMAP__* bitmapDis, uint transDis)
    {
        int* images = (int*)((byte*)button + 160), bm = stackalloc int[6];
        int* handles = stackalloc int[] { (int)bitmapIn, (int)bitmapOut, (int)bitmapDis };
        uint* trans = stackalloc uint[] { transIn, transOut, transDis };
        for (int i = 0; i < 12; i += 4)
        {
            DeleteObject((void*)images[i]);
            DeleteObject((void*)images[i + 3]);
            images[i] = images[i + 1] = images[i + 2] = images[i + 3] = 0;
        }
        if (bitmapIn == null) return 1;
        for (int i = 0; i < 3; i++)
        {
            int* image = images + i * 4;
            if (handles[i] == 0 || GetObjectW((void*)handles[i], 24, bm) == 0) continue;
            image[0] = handles[i];
            image[1] = bm[1];
            image[2] = bm[2];
            image[3] = (int)CreateTransparentBitmap(button, (HBITMAP__*)handles[i], (uint)bm[1], (uint)bm[2], trans[i]);
            if (image[3] == 0) return 1;
        }
        InvalidateRect(button->m_hWnd, null, 1);
        return 0;
    }

    /// <summary>OnDrawBorder: released, a raised frame (light outer ring, shadow inner ring);
    /// pressed, a sunken one.</summary>
    internal static uint OnDrawBorder(CButtonST* button, CDC* dc, tagRECT* rect)
    {
        tagRECT inner = new tagRECT { left = rect->left + 1, top = rect->top + 1, right = rect->right - 1, bottom = rect->bottom - 1 };
        bool pressed = button->m_bPressed != 0;
        Draw3dRect(dc, rect, GetSysColor(pressed ? 21 : 20), GetSysColor(pressed ? 20 : 21));
        Draw3dRect(dc, &inner, GetSysColor(pressed ? 16 : 22), GetSysColor(pressed ? 22 : 16));
        return 0;
    }
}
