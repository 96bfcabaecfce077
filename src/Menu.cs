// BCMenu's missing parts: owner-drawn loading, the two drawing styles, the shell type, the list of
// loaded menus with its exit handler, and the menu resources.
using ATL;

internal unsafe partial class Module1
{
    /// <summary>The handles of every menu and sub-menu loaded as owner-drawn.</summary>
    internal static ManagedPointerArray* menuHandles = (ManagedPointerArray*)@new(20);

    internal static void DestroyMenuHandles() => FreeManagedPointerArray(menuHandles);

    /// <summary>LoadMenu: each item becomes owner-drawn, its BCMenuData kept in the array at +8.</summary>
    internal static int LoadBCMenu(BCMenu* menu, ushort resource)
    {
        int h = LoadMenuW(AfxFindResourceHandle(resource, 4), resource);
        if (h == 0) return 0;
        *(int*)((nint)menu + 4) = h;
        OwnerDrawItems(menu, menu);
        return 1;
    }

    private static void OwnerDrawItems(BCMenu* owner, BCMenu* menu)
    {
        int h = *(int*)((nint)menu + 4);
        int* info = stackalloc int[12];
        CString text;
        *(int*)&text = (int)NewArray(256);
        AppendPointer((CPtrArray*)menuHandles, (void*)h);
        for (int i = 0; i < GetMenuItemCount(h); i++)
        {
            info[0] = 48; info[1] = 0x147; info[9] = *(int*)&text; info[10] = 128;
            GetMenuItemInfoW(h, (uint)i, 1, info);
            int sub = info[5];
            AppendPointer((CPtrArray*)((byte*)owner + 8), ModifyMenuItemWithData(menu, (uint)i, (uint)(info[2] | info[3] | (sub != 0 ? 0x510 : 0x500)), (uint)(sub != 0 ? sub : info[4]), &text));
            if (sub != 0) OwnerDrawItems(owner, (BCMenu*)MenuFromHandle(sub));
        }
        DeleteArray(*(int*)&text);
    }

    /// <summary>Is this one of the loaded menus.</summary>
    internal static int IsBCMenu(CMenu* menu)
    {
        int* a = (int*)menuHandles;
        for (int i = 0; i < a[2]; i++)
            if (((int*)a[1])[i] == menu->m_hMenu) return 1;
        return 0;
    }

    /// <summary>WM_MENUCHAR: the first item whose text has '&amp;' before the key runs (MNC_EXECUTE 2
    /// in the high word, its position in the low); none gives 0.</summary>
    internal static int FindKeyboardShortcut(uint nChar, uint nFlags, CMenu* menu)
    {
        int* info = stackalloc int[12];
        for (int i = 0; i < GetMenuItemCount(menu->m_hMenu); i++)
        {
            info[0] = 48; info[1] = 0x20;
            GetMenuItemInfoW(menu->m_hMenu, (uint)i, 1, info);
            for (char* t = info[8] == 0 ? null : (char*)*(int*)info[8]; t != null && *t != 0; t++)
                if (*t == '&' && char.ToUpperInvariant(t[1]) == char.ToUpperInvariant((char)nChar)) return 2 << 16 | i;
        }
        return 0;
    }

    /// <summary>Nonzero with the classic look (no theme).</summary>
    internal static int IsClassicLook() => IsThemeActive() != 0 ? 0 : 1;

    internal static Win32Type IsShellType()
    {
        int* v = stackalloc int[69];
        v[0] = 276;
        GetVersionExW(v);
        if (v[4] == 1) return v[2] < 10 ? Win32Type.Win95 : v[2] < 90 ? Win32Type.Win98 : Win32Type.WinME;
        if (v[4] != 2) return Win32Type.Win32s;
        return v[1] < 4 ? Win32Type.WinNT3 : v[1] == 4 ? Win32Type.WinNT : v[1] == 5 && v[2] == 0 ? Win32Type.Win2000 : Win32Type.WinXP;
    }

    private static void Fill(int hdc, tagRECT* r, uint colour)
    {
        HBRUSH__* brush = CreateSolidBrush(colour);
        FillRect(hdc, r, brush);
        DeleteObject(brush);
    }

    private static void Text(int hdc, int data, tagRECT r, int sysColour)
    {
        SetTextColor((HDC__*)hdc, GetSysColor(sysColour));
        DrawTextW(hdc, (char*)*(int*)data, -1, &r, 0x24);
    }

    /// <summary>The 3D style: a highlight bar when selected, an etched separator, a sunken check box,
    /// embossed text when grayed.</summary>
    internal static void DrawMenuItem3D(BCMenu* menu, tagDRAWITEMSTRUCT* item)
    {
        int* d = (int*)item;
        int hdc = d[6], state = d[4];
        tagRECT r = *(tagRECT*)(d + 7), box = r;
        box.right = box.left + r.bottom - r.top;
        if ((*(int*)(d[11] + 20) & 0x800) != 0)
        {
            r.top = (r.top + r.bottom) / 2 - 1;
            r.bottom = r.top + 2;
            Draw3dRect(DcFromHandle(hdc), &r, GetSysColor(16), GetSysColor(20));
            return;
        }
        Fill(hdc, &r, GetSysColor((state & 1) != 0 ? 13 : 4));
        if ((state & 8) != 0) Draw3dRect(DcFromHandle(hdc), &box, GetSysColor(16), GetSysColor(20));
        r.left = box.right + 4;
        if ((state & 2) != 0) Text(hdc, d[11], new tagRECT { left = r.left + 1, top = r.top + 1, right = r.right + 1, bottom = r.bottom + 1 }, 20);
        Text(hdc, d[11], r, (state & 2) != 0 ? 16 : (state & 1) != 0 ? 14 : 7);
    }

    /// <summary>The flat style: a face-coloured stripe and a lighter face; a selected item framed in
    /// the highlight colour over a lighter one; a one-pixel separator.</summary>
    internal static void DrawMenuItemFlat(BCMenu* menu, tagDRAWITEMSTRUCT* item)
    {
        int* d = (int*)item;
        int hdc = d[6], state = d[4];
        uint face = GetSysColor(15), hl = GetSysColor(13);
        tagRECT r = *(tagRECT*)(d + 7), s = r;
        s.right = s.left + r.bottom - r.top + 4;
        if ((state & 3) == 1)
        {
            Fill(hdc, &r, ScaleColorBrightness(hl, 0.7));
            Draw3dRect(DcFromHandle(hdc), &r, hl, hl);
        }
        else
        {
            Fill(hdc, &s, face);
            r.left = s.right;
            Fill(hdc, &r, ScaleColorBrightness(face, 0.8));
        }
        if ((*(int*)(d[11] + 20) & 0x800) != 0)
        {
            r.top = (r.top + r.bottom) / 2;
            r.bottom = r.top + 1;
            r.left += 4;
            Fill(hdc, &r, GetSysColor(16));
            return;
        }
        r.left = s.right + 8;
        if ((state & 8) != 0)
        {
            s.left++; s.top++; s.right--; s.bottom--;
            Fill(hdc, &s, ScaleColorBrightness(hl, 0.8));
            Draw3dRect(DcFromHandle(hdc), &s, hl, hl);
        }
        Text(hdc, d[11], r, (state & 2) != 0 ? 16 : 7);
    }

    /// <summary>The menu resource 600 (a popup with two commands and a separator) and the blank
    /// 16-colour 16x15 bitmap 601.</summary>
    internal static void AddMenuResources()
    {
        Resources.Add(1, 4, 600, System.Text.Encoding.Unicode.GetBytes("\0\0\u0090&Menu\0\0\u0258&Open\0\u0800\0\0\u0080\u0259E&xit\0"));
        var b = new byte[224];
        b[0] = 40; b[4] = 16; b[8] = 15; b[12] = 1; b[14] = 4;
        Resources.Add(1, 2, 601, b);
    }
}
