using System.Linq;
using Xunit;

public unsafe class ControlTests
{
    static int I(void* o, int at) => *(int*)((byte*)o + at);
    static string[] Since(int n) => Host.Lines.Skip(n).ToArray();

    static CButtonST* ButtonST(uint style, out int h)
    {
        int p = Win32.CreateWindow("dialog", 0, 0, 0, 0, 0, 200, 100);
        h = Win32.CreateWindow("button", p, 1001, 0x10000000 | style, 0, 0, 80, 24);
        var b = (CButtonST*)Mfc.SetClass(Module1.@new(2124), Module1.GetButtonSTClass());
        Module1.SubclassDialogItem((CWnd*)b, 1001, Module1.WndFromHandle(p));
        return b;
    }

    [Fact]
    public void ButtonsStaticAndFaceRunThroughTheirOwnCode()
    {
        var b = ButtonST(1, out int h);
        Assert.Equal(0xBu, Win32.Get(h).Style & 0x1F);
        b->m_hCursor = 77;
        Assert.Equal(1, Host.Send(h, 32, (uint)h, 1));
        Assert.Contains("SetCursor 77", Host.Lines);
        Host.Send(h, 0x15, 0, 0);
        Assert.Equal(0xF0F0F0u, b->m_crBack3);
        var header = new byte[40];
        header[4] = 16; header[8] = 8; header[14] = 24;
        Resources.Add(1, 2, 501, header);
        Assert.Equal(0u, Module1.LoadBitmapsFromIds(b, 501, 0xFF00FF, 0, 0, 0, 0));
        Assert.Equal((16, 8, 1), (I(b, 164), I(b, 168), Win32.Gdi[I(b, 172)].Bits));
        Assert.Equal(0, I(b, 176));

        int p = Win32.CreateWindow("dialog", 0, 0, 0, 0, 0, 200, 100), pv = Win32.CreateWindow("button", p, 1002, 0x10000000, 0, 0, 80, 24);
        var button = (CButtonPv*)Mfc.SetClass(Module1.@new(100), Module1.GetButtonPvClass());
        Assert.Equal(1, Module1.CreateButtonControl(button, 1002, Module1.WndFromHandle(p)));
        Host.Send(pv, 513, 1, 0);
        Assert.Equal((pv, 1), (Win32.Capture, I(button, 92)));
        Host.Send(pv, 8, 0, 0);
        Assert.Equal((0, 0), (Win32.Capture, I(button, 92)));

        int s = Win32.CreateWindow("static", p, 1003, 0x10000000, 0, 0, 80, 24), n = Host.Lines.Count;
        Mfc.Attach(s, (int)Mfc.SetClass(Module1.@new(84), Module1.GetStaticExClass()));
        Assert.Equal(0, Host.Send(s, 1, 0, 0));
        Host.Send(s, 275, 5566, 0);
        Assert.Contains(Since(n), l => l.StartsWith("WM_PAINT -> "));

        var face = (CGuiFace*)Module1.@new(24);
        face->m_pbmpBkgd = (CBitmap*)Module1.@new(8);
        var src = (CBitmap*)Module1.@new(8);
        src->m_hObject = (int)Module1.CreateBitmap(32, 16, 1, 32, null);
        Assert.Equal(1, Module1.UpdateBackgroundBitmap(face, Module1.WndFromHandle(s), src));
        Assert.Equal((32, 16, 1), (Win32.Get(s).Rect.right, Win32.Get(s).Rect.bottom, face->m_bBkgdValid));
        Assert.Equal(0, Module1.UpdateBackgroundBitmap(face, Module1.WndFromHandle(s), null));
        int target = Win32.GdiNew("dc", o => o.PaletteDevice = true);
        var palette = (CPalette*)Module1.@new(8);
        palette->m_hObject = Win32.GdiNew("palette");
        Assert.Equal(1, Module1.BlitWithPalette(face, Module1.dkz(I(face, 16)), Module1.dkz(target), 0, 0, 0, 0, 32, 16, palette));
        Assert.Equal(palette->m_hObject, Win32.Gdi[target].Selected["palette"]);
    }

    [Fact]
    public void ButtonSTRules()
    {
        var def = ButtonST(1, out int d);
        var plain = ButtonST(2, out int c);
        Assert.Equal((0x10, 0x20), (Host.Send(d, 135, 0, 0), Host.Send(c, 135, 0, 0)));
        Host.Send(d, 241, 1, 0);
        Host.Send(c, 241, 1, 0);
        Assert.Equal((0, 1), (Host.Send(d, 240, 0, 0), Host.Send(c, 240, 0, 0)));
        foreach (var (msg, w) in new (uint, uint)[] { (8, 0), (6, 0), (533, 0), (675, 0), (10, 0), (6, 1) })
            foreach (int isDefault in new[] { 0, 1 })
            {
                def->m_bDefault = isDefault;
                def->m_bMouseOnButton = 1;
                Host.Send(d, msg, w, 0);
                Assert.Equal(isDefault == 1 && w == 0 ? 0 : 1, def->m_bMouseOnButton);
            }
        var r = new tagRECT { right = 80, bottom = 24 };
        int n = Host.Lines.Count;
        def->m_bMouseOnButton = 0;
        Module1.DrawXpFlatFrame((CWinXPButtonST*)def, null, &r);
        def->m_bPressed = 1;
        Module1.dgk(def, null, &r);
        Module1.DrawPressedBorder(def, null, &r);
        def->m_bPressed = 0;
        Module1.DrawPressedBorder(def, null, &r);
        Assert.Equal(new[] { "Draw3dRect 0,0,80,24 0xFFFFFF 0xC0C0C0", "Draw3dRect 1,1,79,23 0xC0C0C0 0xA0A0A0",
            "Draw3dRect 0,0,80,24 0xC0C0C0 0xFFFFFF", "Draw3dRect 1,1,79,23 0xA0A0A0 0xC0C0C0",
            "Draw3dRect 0,0,80,24 0xA0A0A0 0xFFFFFF", "Draw3dRect 0,0,80,24 0xFFFFFF 0xA0A0A0" }, Since(n));
    }
}
