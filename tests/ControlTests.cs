/*
 * Exercises custom controls and docking bars by creating windows through the host, attaching
 * module objects to them, sending numbered messages and reading object fields at byte offsets
 * along with the host's window, GDI and log state. Helpers build a subclassed button, a page bar
 * holding one page titled "A", and objects of any runtime class attached to a fresh window.
 */
using System.Linq;
using Xunit;
using M = Module1;

public unsafe class ControlTests
{
    static int I(void* o, int at) => *(int*)((byte*)o + at);
    /// <summary>
    /// Writes and returns the value, so calls can be nested to store one value in two fields or
    /// passed straight into a send.
    /// </summary>
    static int Set(void* o, int at, int v) => *(int*)((byte*)o + at) = v;
    static int Win(int parent, int id, string kind = "window", uint style = 0) => Win32.CreateWindow(kind, parent, id, 0x10000000 | style, 0, 0, 80, 24);
    static bool Shown(int h) => Win32.Get(h).Visible;

    /// <summary>
    /// Counts only the paint log lines produced by this one message, by skipping the lines logged
    /// before it.
    /// </summary>
    static int Paints(int h, uint msg, uint w)
    {
        int n = Host.Lines.Count;
        Host.Send(h, msg, w, 0);
        return Host.Lines.Skip(n).Count(s => s.Contains("PAINT ->"));
    }

    static void* Make(CRuntimeClass* c, int parent, out int h, int id = 0)
    {
        // The object is sized from its runtime class so that the fields read at offsets lie inside
        // it.
        void* o = Mfc.SetClass(M.@new((uint)c->m_nObjectSize), c);
        Mfc.Attach(h = Win(parent, id), (int)o);
        return o;
    }

    static CButtonST* ButtonST(uint style, out int h)
    {
        int p = Win(0, 0);
        h = Win(p, 1001, "button", style);
        // The object is subclassed onto the existing dialog item 1001 of the parent, so that
        // item's messages reach the module's handlers.
        var b = (CButtonST*)Mfc.SetClass(M.@new(2124), M.GetButtonSTClass());
        M.SubclassDialogItem((CWnd*)b, 1001, M.WndFromHandle(p));
        return b;
    }

    static CDockPageBar* PageBar(out int h)
    {
        var bar = Mfc.SetClass(M.@new(400), M.GetMyDockPageBarClass());
        // The parent's control id is 59419, one of the ids DockRules compares.
        h = M.CreateWindowObject(bar, Win(0, 59419), 0, 0x10000000, 0, 0, 80, 24);
        // One list node whose int 2 points at an item holding the title "A" at int 1; the node
        // goes into both fields 256 and 260, 264 counts one page, and 308 starts at -1.
        int* node = (int*)M.@new(12), item = (int*)M.@new(8);
        M.AssignText((ATL.CString*)(item + 1), "A");
        node[2] = (int)item;
        Set(bar, 256, Set(bar, 260, (int)node));
        Set(bar, 264, 1);
        Set(bar, 308, -1);
        return (CDockPageBar*)bar;
    }

    [Fact]
    public void ControlsAndFace()
    {
        var b = ButtonST(1, out _);
        Resources.Add(1, 2, 501, new byte[] { 0, 0, 0, 0, 16, 0, 0, 0, 8, 0, 0, 0, 0, 0, 24, 0 });
        // Loading resource 501 returns 0, records 16 at offset 164 and stores a bitmap handle at
        // 172.
        Assert.Equal((0u, 16, 1, 0), (M.LoadBitmapsFromIds(b, 501, 0xFF00FF, 0, 0, 0, 0), I(b, 164), Win32.Gdi[I(b, 172)].Bits, I(b, 176)));

        int p = Win(0, 0), pvh = Win(p, 1002, "button");
        var pv = (CButtonPv*)Mfc.SetClass(M.@new(100), M.GetButtonPvClass());
        M.CreateButtonControl(pv, 1002, M.WndFromHandle(p));
        // The message with wParam 1 captures the mouse and sets field 92; message 8 then releases
        // capture and clears it.
        Assert.Equal((0, pvh, 1), (Host.Send(pvh, 513, 1, 0), Win32.Capture, I(pv, 92)));
        Assert.Equal((0, 0, 0), (Host.Send(pvh, 8, 0, 0), Win32.Capture, I(pv, 92)));

        Make(M.GetStaticExClass(), p, out int s, 1003);
        // Message 275 with wParam 5566 causes exactly one paint.
        Assert.Equal(1, Paints(s, 275, 5566));

        var face = (CGuiFace*)M.@new(24);
        var bmp = (CBitmap*)M.@new(8);
        face->m_pbmpBkgd = (CBitmap*)M.@new(8);
        bmp->m_hObject = (int)M.CreateBitmap(32, 16, 1, 32, null);
        // The face copies the bitmap into its own, so the two handles differ, and the window is
        // resized to the bitmap's width of 32; a null bitmap returns 0.
        Assert.Equal(1, M.UpdateBackgroundBitmap(face, M.WndFromHandle(s), bmp));
        Assert.NotEqual(bmp->m_hObject, face->m_pbmpBkgd->m_hObject);
        Assert.Equal((1, 0, 32), (M.UpdateBackgroundBitmap(face, M.WndFromHandle(s), bmp), M.UpdateBackgroundBitmap(face, M.WndFromHandle(s), null), Win32.Get(s).Rect.right));
        var pal = (CPalette*)M.@new(8);
        int dc = Win32.GdiNew("dc", o => o.PaletteDevice = true), h0 = pal->m_hObject = Win32.GdiNew("palette");
        // On a palette device the blit selects the given palette into the target DC.
        Assert.Equal((1, h0), (M.BlitWithPalette(face, M.DcFromHandle(I(face, 16)), M.DcFromHandle(dc), 0, 0, 0, 0, 32, 16, pal), Win32.Gdi[dc].Selected["palette"]));
    }

    [Fact]
    public void ButtonSTRules()
    {
        var def = ButtonST(1, out int d);
        ButtonST(2, out int c);
        // Button styles 1 and 2 answer message 135 with 0x10 and 0x20; messages 241 then 240 sum
        // to 0 for style 1 and to 1 for style 2.
        Assert.Equal((0x10, 0x20), (Host.Send(d, 135, 0, 0), Host.Send(c, 135, 0, 0)));
        Assert.Equal((0, 1), (Host.Send(d, 241, 1, 0) + Host.Send(d, 240, 0, 0), Host.Send(c, 241, 1, 0) + Host.Send(c, 240, 0, 0)));
        // Each value packs a message in the low 16 bits and its wParam in the high 16, so 0x10006
        // is message 6 with wParam 1.
        foreach (uint m in new uint[] { 8, 6, 533, 675, 10, 0x10006 })
            for (int k = 0; k < 2; k++)
            {
                def->m_bDefault = k;
                def->m_bMouseOnButton = 1;
                Host.Send(d, m & 0xFFFF, m >> 16, 0);
                // Only a default button clears the mouse-over flag, and even then not for message
                // 6 sent with wParam 1.
                Assert.Equal(k == 1 && m < 0x10000 ? 0 : 1, def->m_bMouseOnButton);
            }
        var r = new tagRECT();
        int n = Host.Lines.Count;
        def->m_bMouseOnButton = 0;
        M.DrawXpFlatFrame((CWinXPButtonST*)def, null, &r);
        def->m_bPressed = 1;
        M.OnDrawBorder(def, null, &r);
        M.DrawPressedBorder(def, null, &r);
        def->m_bPressed = 0;
        M.DrawPressedBorder(def, null, &r);
        // Takes two characters at fixed distances from each logged line's end, so the order of the
        // six drawn lines is compared compactly.
        Assert.Equal("FC CA CF AC AF FA", string.Join(" ", Host.Lines.Skip(n).Select(l => $"{l[l.Length - 13]}{l[l.Length - 4]}")));
    }

    [Fact]
    public void DockPageBar()
    {
        var bar = PageBar(out int h);
        int child = Win(h, 7);
        // Field 236 reads 1 after creation; 32 is written to 152 before the resize.
        Assert.Equal((1, 32), (I(bar, 236), Set(bar, 152, 32)));
        M.SetWindowPos(h, 0, 0, 0, 300, 120, 6);
        M.SelectPageIndex(bar, 0);
        // After sizing to 300x120 and selecting page 0, the child reaches the bar's bottom at 120
        // and the bar takes the page title.
        Assert.Equal((120, "A"), (Win32.Get(child).Rect.bottom, Win32.Get(h).Text));
        // Message 162 with wParam 23 hides the bar; once field 396 is 1 and the bar is shown, the
        // same message leaves it visible, while wParam 22 still hides it.
        Host.Send(h, 162, 23, 0);
        bool closed = !Shown(h);
        M.ShowWindowByHandle((uint)h, Set(bar, 396, 1));
        Host.Send(h, 162, 23, 0);
        Assert.True(closed && Shown(h));
        Host.Send(h, 162, 22, 0);
        Assert.False(Shown(h));
        // A float window whose field 192 points at the bar shows the bar again on message 162 with
        // wParam 22.
        Set(Make(M.GetFloatWndClass(), 0, out int f), 192, (int)bar);
        Host.Send(f, 162, 22, 0);
        Assert.True(Shown(h));
    }

    [Fact]
    public void DockRules()
    {
        var mini = Make(M.GetMiniDockFrameWndRuntimeClass(), 0, out int frame);
        var dock = Make(M.GetStaticExClass(), frame, out int dockBar);
        // One string per parent id: the floating, horizontal and page-docked predicates, field
        // 228, the frame's 228, pos[6], then the vertical-docking result with field 156 at 10 and
        // at 0. pos[6] goes from 64 to 96 for every bar, and only id 0 comes out floating and sets
        // the frame's 228 to 12.
        Assert.Equal(new[] { "0111 0 96 10", "0111 0 96 10", "0011 0 96 01", "0011 0 96 01", "1000 12 96 00" }, new[] { 59419, 59422, 59420, 59421, 0 }.Select(id =>
        {
            var bar = (CSizingControlBar*)Make(M.GetSizingBarClass(), Win(frame, id), out int h);
            Set(bar, 144, (int)dock);
            var pos = (int*)M.@new(28);
            pos[6] = 64;
            Host.Send(h, 70, (uint)Set(mini, 228, 0), (int)pos);
            Host.Send(h, 12, 0, (int)Arena.Text("T"));
            return $"{M.IsFloatingStyle(bar)}{M.IsHorizontalDockStyle(bar)}{M.IsPageBarDocked((CDockPageBar*)bar)}{I(bar, 228)} {I(mini, 228)} {pos[6]} "
                + $"{Set(bar, 156, 10) - 10 + M.IsDockedVertically(bar)}{Set(bar, 156, 0) + M.IsDockedVertically(bar)}";
        }));
        Assert.Equal("T", Win32.Get(dockBar).Text);

        var bw = (int*)M.@new(16);
        // Each style yields four border widths, e.g. 16640 gives 4, 1, 2, 0 and 256 gives all
        // zero.
        Assert.Equal("4120 0420 0123 0122 0000", string.Join(" ", new uint[] { 16640, 5120, 10240, 33280, 256 }.Select(style =>
        {
            M.ComputeBorderWidths(null, style, (CAHFloatWnd.BORDER_WIDTH*)bw);
            return $"{bw[0]}{bw[1]}{bw[2]}{bw[3]}";
        })));

        var wnd = (CAHFloatWnd*)Make(M.GetFloatWndClass(), 0, out int f);
        // Mode 2 with interval 400 stores 8 at 180; mode 1 with 60 stores 1 there and clears 176.
        M.StartAutoHideTimer(wnd, 2, 400);
        Assert.Equal(8, I(wnd, 180));
        M.StartAutoHideTimer(wnd, 1, 60);
        Assert.Equal((1, 0), (I(wnd, 180), I(wnd, 176)));
        // Message 160 repaints only when the hit code changes: 1 and then 23 each paint, a
        // repeated 23 or 1 does not, and 22 paints.
        Assert.Equal(new[] { 1, 1, 0, 1, 0, 1 }, new uint[] { 1, 23, 23, 1, 1, 22 }.Select(hit => Paints(f, 160, hit)));

        var page = PageBar(out int b);
        M.SelectPageIndex(page, 1);
        // Index 1 is past the single page and changes nothing; reselecting 0 while 308 already
        // holds 0 also leaves the title empty.
        M.SelectPageIndex(page, Set(page, 308, 0));
        Assert.Equal(("", 0), (Win32.Get(b).Text, I(page, 308)));
    }
}
