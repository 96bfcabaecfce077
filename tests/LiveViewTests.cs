/*
 * Starts the whole program and checks the live view's video window manager: layout modes, full
 * screen, painting, hit testing, its timer and the I/O callback. The manager lives at offset 96 of
 * the view object, and each video window is reached through the pointer table at manager offset
 * 60.
 */
using System.Linq;
using Xunit;

public unsafe class LiveViewTests
{
    private static byte* Manager() => (byte*)Module1.g_P2PCamLiveForPCView + 96;
    private static int View() => *(int*)((byte*)Module1.g_P2PCamLiveForPCView + 32);
    /// <summary>
    /// Window i's object pointer is at manager offset 60 + 4i, and its handle at offset 32 of that
    /// object.
    /// </summary>
    private static Wnd Video(int i) => Win32.Get(*(int*)(*(int*)(Manager() + 60 + i * 4) + 32));
    private static string Rect(Wnd w) => $"{w.Rect.left},{w.Rect.top},{w.Rect.right},{w.Rect.bottom}";

    [Fact]
    public void LayoutButtonsSwitchTheModeAndKeepOneChecked()
    {
        Program.Start();
        var panel = (byte*)Win32.Get(Host.Find("CCtrlPanel1")).Object;
        // The four layout buttons' checked flags sit 424 bytes into each button object at the
        // listed panel offsets.
        int[] Checked() => new[] { 8616, 10740, 12864, 14988 }.Select(at => *(int*)(panel + at + 424)).ToArray();
        Assert.Equal(new[] { 1, 0, 0, 0 }, Checked());
        Host.Command(new[] { "click", "CCtrlPanel1/202" });
        // Button 202 stores mode 6 in both the manager and the panel.
        Assert.Equal((6, 6), (*(int*)(Manager() + 8), *(int*)(panel + 21468)));
        Assert.Equal(new[] { 0, 1, 0, 0 }, Checked());
        // In the 720x576 view, mode 6 makes window 0 a 480x384 cell with five 240x192 cells around
        // it, and window 6 is hidden.
        Assert.Equal("0,0,480,384 480,0,720,192 480,192,720,384 0,384,240,576 240,384,480,576 480,384,720,576",
            string.Join(" ", Enumerable.Range(0, 6).Select(i => Rect(Video(i)))));
        Assert.False(Video(6).Visible);
        // Clicking the checked button again keeps it as the only one checked.
        Host.Command(new[] { "click", "CCtrlPanel1/202" });
        Assert.Equal(new[] { 0, 1, 0, 0 }, Checked());
        Host.Command(new[] { "click", "CCtrlPanel1/130" });
        Assert.Equal(new[] { 0, 0, 0, 1 }, Checked());
        Assert.True(Video(15).Visible);
    }

    [Theory]
    [InlineData(1, "0,0,720,576")]
    [InlineData(4, "360,288,720,576")]
    [InlineData(9, "480,384,720,576")]
    [InlineData(16, "540,432,720,576")]
    public void EachLayoutFillsTheViewAndFullScreenShowsOneWindowAlone(int mode, string last)
    {
        Program.Start();
        var m = (CVideoWndMgr*)Manager();
        Module1.SetVideoLayoutMode(m, (CVideoWndMgr.ENUM_MODE)mode);
        // The last visible window ends at the view's corner: mode 4 splits 720x576 into 360x288
        // cells, so window 3 is 360,288,720,576, and the next window is hidden.
        Assert.Equal(last, Rect(Video(mode - 1)));
        if (mode < 16) Assert.False(Video(mode).Visible);
        // Full screen on window 0 fills the view and hides the other fifteen until -1 restores the
        // layout.
        Module1.SetFullScreenWindowNo(m, 0);
        Module1.SetVideoLayoutMode(m, (CVideoWndMgr.ENUM_MODE)mode);
        Assert.Equal("0,0,720,576", Rect(Video(0)));
        Assert.All(Enumerable.Range(1, 15), i => Assert.False(Video(i).Visible));
        Module1.SetFullScreenWindowNo(m, -1);
        Assert.Equal(last, Rect(Video(mode - 1)));
        var frame = (byte*)Win32.Get(Host.MainFrame).Object;
        Module1.SetRect((tagRECT*)(frame + 22408), 10, 20, 810, 620);
        // Entering full screen moves the frame to the saved rectangle and clears offset 22416.
        Module1.EnterFullScreenMode((CFullScreenHandler*)(frame + 22408), (CFrameWnd*)frame);
        Assert.Equal("10,20,810,620", Rect(Win32.Get(Host.MainFrame)));
        Assert.Equal(0, *(int*)(frame + 22416));
    }

    [Fact]
    public void PaintClickTimerAndEraseOfTheLiveView()
    {
        Program.Start();
        int n = Host.Lines.Count;
        Host.Pump();
        // Pumping delivers erase before paint to the view.
        Assert.Equal(new[] { "WM_ERASEBKGND", "WM_PAINT" }, Host.Lines.Skip(n).Where(l => l.Contains(" -> CP2PCamLiveForPCView ")).Select(l => l.Split(' ')[0]));
        var fills = Host.Lines.Skip(n).Where(l => l.StartsWith("FillRgn ")).ToList();
        Assert.Equal(4, fills.Count);
        // The first fill covers a border of 44 pixels on top, 2 at each side and 44 at the bottom
        // around the first 360x288 cell.
        Assert.StartsWith("FillRgn 0,0,360,44 0,44,2,244 358,44,360,244 0,244,360,288 ", fills[0]);
        Assert.Equal(1, Host.Send(View(), 20, 0, 0));
        var p = new CPoint { x = 400, y = 300 };
        // In the 2x2 layout (400, 300) lies in the lower right cell, index 3; x = 720 is past the
        // right edge, so -1.
        Assert.Equal(3, Module1.HitTestVideoWnd((CVideoWndMgr*)Manager(), p));
        p.x = 720;
        Assert.Equal(-1, Module1.HitTestVideoWnd((CVideoWndMgr*)Manager(), p));
        // The flag at 2384 starts at 1; a tick of 1000 clears it, repaints the view and kills the
        // view's timer.
        Assert.Equal(1, *(int*)((byte*)Module1.g_P2PCamLiveForPCView + 2384));
        n = Host.Lines.Count;
        Host.Tick(1000);
        Assert.Equal(0, *(int*)((byte*)Module1.g_P2PCamLiveForPCView + 2384));
        Assert.Contains("WM_PAINT -> CP2PCamLiveForPCView 0 0", Host.Lines.Skip(n));
        Assert.DoesNotContain(Win32.Timers, t => t.hwnd == View());
    }

    [Fact]
    public void IoCallbackHandsItsWindowToTheWorkerUntilGated()
    {
        Program.Start();
        var m = Manager();
        int n = Host.Lines.Count;
        // The callback invalidates the view without erase; once offset 144 is 1 it logs nothing
        // more.
        Module1.OnVideoIoCallback(78, null, 0, null, 2, m);
        Assert.Equal(new[] { "InvalidateRect CP2PCamLiveForPCView erase 0" }, Host.Lines.Skip(n));
        *(int*)(m + 144) = 1;
        Module1.OnVideoIoCallback(78, null, 0, null, 2, m);
        Assert.Equal(n + 1, Host.Lines.Count);
        // Destroying the view clears the manager's field 132.
        Module1.DestroyWindow(View());
        Assert.Equal(0, *(int*)(m + 132));
    }
}
