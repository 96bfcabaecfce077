/*
 * Checks the owner-drawn menu: loading resources, drawing items through DrawMenuItem under each
 * shell style, the WM_MENUCHAR reply, colour blending, item data kept on modify, and which bitmaps
 * load. Draw returns only the trace lines that one draw adds. The style tests set the version,
 * theme and draw-mode globals and call InitShellType before drawing.
 */
using System.Linq;
using Xunit;

public unsafe class MenuTests
{
    private static string[] Draw(int hdc, int data, int state)
    {
        // Fills itemState, hDC, rcItem.right, rcItem.bottom and itemData in the DRAWITEMSTRUCT
        // layout.
        var di = (int*)Module1.@new(48);
        (di[4], di[6], di[9], di[10], di[11]) = (state, hdc, 100, 20, data);
        int n = Host.Lines.Count;
        Module1.DrawMenuItem(null, (tagDRAWITEMSTRUCT*)di);
        return Host.Lines.Skip(n).ToArray();
    }

    [Fact]
    public void LoadedMenuIsOwnerDrawnAndAnswersItsShortcut()
    {
        Module1.AddMenuResources();
        var menu = (BCMenu*)Module1.@new((uint)sizeof(BCMenu));
        // Resource 698 gives 0 and 600 loads. Each submenu item gets MF_OWNERDRAW (0x100), and the
        // middle item is also a separator (0x800).
        Assert.Equal(0, Module1.LoadMenuResource(menu, 698));
        Assert.Equal(1, Module1.LoadMenuResource(menu, 600));
        int sub = Module1.GetSubMenuAt(menu, 0)->m_hMenu;
        Assert.Equal(new uint[] { 0x100, 0x900, 0x100 }, Menus.Table[sub].Select(i => i.Flags));
        Assert.Equal(4, *(int*)((byte*)menu + 16));
        (Module1.WindowsVersion, Module1.ThemeActive, Module1.xpDrawMode) = ((5, 1, 2), 1, 1);
        Module1.InitShellType();
        var lines = Draw(Win32.GdiNew("dc"), Menus.Table[sub][0].Data, 1);
        Assert.Equal("Draw3dRect 0,0,100,20 0xC0C0C0 0xC0C0C0", lines[2]);
        Assert.Equal("DrawText \"&Open\" 32,0,100,20 colour 0xC0C0C0", lines[3]);

        var button = (CButtonST*)Module1.@new(2124);
        Mfc.SetClass(button, Module1.GetButtonSTClass());
        int h = Win32.CreateWindow("button", 0, 0, 0, 0, 0, 10, 10);
        Mfc.Attach(h, (int)button);
        // 0x120 is WM_MENUCHAR. 'x' selects item index 2 in the low word with MNC_EXECUTE (2) in
        // the high word. An unmatched key, or a menu without owner data, returns 0.
        Assert.Equal(2 << 16 | 2, Host.Send(h, 0x120, 'x', sub));
        Assert.Equal(0, Host.Send(h, 0x120, 'q', sub));
        Assert.Equal(0, Host.Send(h, 0x120, 'x', Menus.Create()));
    }

    [Theory]
    [InlineData(3, 10, 0, 1, 0, false, "Win32s", false)]
    [InlineData(3, 51, 2, 1, 0, false, "WinNT3", false)]
    [InlineData(4, 0, 1, 1, 1, false, "Win95", true)]
    [InlineData(4, 10, 1, 1, 0, false, "Win98", false)]
    [InlineData(4, 90, 1, 1, 0, false, "WinME", false)]
    [InlineData(4, 0, 2, 1, 0, false, "WinNT", false)]
    [InlineData(5, 0, 2, 1, 0, false, "Win2000", false)]
    [InlineData(5, 1, 2, 1, 1, false, "WinXP", true)]
    [InlineData(5, 1, 2, 1, 0, false, "WinXP", false)]
    [InlineData(5, 1, 2, 0, 1, false, "WinXP", true)]
    [InlineData(6, 0, 2, 1, 1, true, "WinXP", false)]
    public void ShellTypeAndDeviceChooseTheStyle(int major, int minor, int platform, int theme, int mode, bool palette, string type, bool flat)
    {
        (Module1.WindowsVersion, Module1.ThemeActive, Module1.xpDrawMode, Module1.drawMode) = ((major, minor, platform), theme, mode, mode);
        // Flat drawing appears only with draw mode 1 on a Win95 or WinXP shell. Version 6 also
        // reports WinXP, but with a palette device it is not flat.
        Module1.InitShellType();
        Assert.Equal(type, Module1.shellType.ToString());
        Assert.Equal(type == "Win32s" || type == "WinNT3" ? 0 : 1, Module1.GetShellTypeCategory());
        Assert.Equal(type == "WinXP" && theme == 1 ? 1 : 0, Module1.IsSpecialShellWithoutFlag());
        var data = (int*)Module1.@new(40);
        (data[0], data[5]) = ((int)Arena.Text("E&xit"), 0x100);
        var lines = Draw(Win32.GdiNew("dc", o => o.PaletteDevice = palette), (int)data, 2);
        // In the grayed state, flat style fills only a 24-pixel strip and ends the text in
        // 0xA0A0A0. Otherwise the whole row is filled and the text ends in 0xFFFFFF.
        Assert.StartsWith(flat ? "FillRect 0,0,24,20 " : "FillRect 0,0,100,20 ", lines[0]);
        Assert.EndsWith(flat ? "0xA0A0A0" : "0xFFFFFF", lines.First(l => l.StartsWith("DrawText")));
    }

    [Fact]
    public void ColourBrightnessBlendsOnlyInRange()
    {
        // Blends each channel toward white and drops the top byte: 0x64 + 155*0.5 = 177.5, kept as
        // 0xB1. Factors 0 and 1.5 return the input unchanged.
        Assert.Equal(0xB1B1B1u, Module1.ScaleColorBrightness(0x01646464, 0.5));
        Assert.Equal(0xFFFFFFu, Module1.ScaleColorBrightness(0x01646464, 1));
        Assert.Equal(0x01646464u, Module1.ScaleColorBrightness(0x01646464, 0));
        Assert.Equal(0x01646464u, Module1.ScaleColorBrightness(0x01646464, 1.5));
    }

    [Fact]
    public void ModifiedItemsKeepTheirDataOnlyWhenOwnerDrawn()
    {
        var menu = (BCMenu*)Module1.@new((uint)sizeof(BCMenu));
        int h = ((CMenu*)menu)->m_hMenu = Menus.Create();
        Menus.Table[h].AddRange(new[] { new MenuItem(), new MenuItem() });
        var text = (ATL.CString*)Module1.@new(4);
        var drawn = Module1.ModifyMenuItemWithData(menu, 0, 0x500, 601, text);
        var plain = Module1.ModifyMenuItemWithData(menu, 1, 0x400, 602, text);
        // Only the 0x500 modify, which includes owner draw, stores the returned data on the item.
        // The 0x400 data still holds empty text and the flags.
        Assert.Equal(((int)drawn, 0), (Menus.Table[h][0].Data, Menus.Table[h][1].Data));
        Assert.Equal(("", 0x400), (Arena.Read((char*)*(int*)plain), *(int*)((byte*)plain + 20)));
        Module1.SetMenuDataText(plain, null);
        Assert.Equal(0, *(int*)plain);
    }

    [Theory]
    [InlineData(0, 0, false)]
    [InlineData(1, 0, false)]
    [InlineData(4, 0, true)]
    [InlineData(8, 0, false)]
    [InlineData(24, 0, false)]
    [InlineData(8, 16, true)]
    public void OnlySixteenColourBitmapsLoad(int bits, int used, bool loads)
    {
        var b = new byte[40];
        (b[0], b[14], b[32]) = (40, (byte)bits, (byte)used);
        // Bytes 14 and 32 are the bit count and colours-used fields of a 40-byte BITMAPINFOHEADER.
        // Only 4-bit bitmaps, or 8-bit bitmaps with 16 colours used, load.
        if (bits > 0) Resources.Add(1, 2, 600 + bits * 3 + used, b);
        Assert.Equal(loads, Module1.LoadSixteenBitBitmap(600 + bits * 3 + used) != null);
    }
}
