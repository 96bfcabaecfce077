/*
 * Drives the event-play and video-play dialogs with simulated device frames, status codes and
 * clicks, and checks the calls they trace. Run pumps after each command and returns only the new
 * lines. Open registers both dialog classes before opening one by name.
 */
using System.Linq;
using Xunit;

public unsafe class VideoTests
{
    private static string[] Run(params string[] cmds)
    {
        int n = Host.Lines.Count;
        foreach (var c in cmds) { Host.Command(c.Split(' ')); Host.Pump(); }
        return Host.Lines.Skip(n).ToArray();
    }

    private static byte* Open(string name)
    {
        Module1.GetEventPlayClass(); Module1.GetVideoPlayClass();
        return (byte*)Mfc.Open(name);
    }

    private static int At(byte* p, int offset) => *(int*)(p + offset);

    [Fact]
    public void EventPlayStreamsAndTearsDown()
    {
        var dlg = Open("CDlgEventPlay");
        int dev = At(dlg, 404), at = 0;
        var video = (byte*)At(dlg, 400);
        var lines = Run("device frame 78 500 4096", "device status 2", "device frame 78 1000 4096", "device frame 78 1500 4096", "device status -13", "device frame 78 2000 4096");
        foreach (var e in new[] { $"apiStartVideo {dev}", $"apiStartAudio {dev}", "PostMessage CDlgEventPlay 1034 0 0",
            $"InvalidateRect {Host.Name(At((byte*)At(video, 8), 32))} erase 0", $"apiStopVideo {dev}", $"apiStopAudio {dev}", $"apiDisconnect2 {dev}" })
            Assert.True((at = System.Array.IndexOf(lines, e, at) + 1) > 0, e);
        // Only the frames between status 2 and status -13 count: 1500-1000 gives elapsed 500, and
        // two frames are counted.
        Assert.Equal((500, 2), (At(dlg, 956), At(video, 120)));
        Module1.DestroyWindow(At(dlg, 32));
    }

    [Fact]
    public void StatusCodesAndClosing()
    {
        var dlg = Open("CDlgEventPlay");
        string Calls(int code) => string.Join(",", Run($"device status {code}").Where(l => l.EndsWith(" " + At(dlg, 404))).Select(l => l.Split(' ')[0]));
        // These codes stop video and audio and then disconnect, and the next list triggers
        // nothing. Once the window is destroyed, no code reaches the API.
        foreach (int c in new[] { -13, -19, -22, -23, -42, -43, -20009, -20011, -20015, -20016 })
            Assert.Equal("apiStopVideo,apiStopAudio,apiDisconnect2", Calls(c));
        foreach (int c in new[] { -12, -14, -18, -20, -21, -24, -41, -44, -20008, -20010, -20012, -20014, -20017, 1, 3 })
            Assert.Equal("", Calls(c));
        Assert.Equal("apiStartVideo,apiStartAudio", Calls(2));
        Module1.DestroyWindow(At(dlg, 32));
        Assert.Equal("", Calls(2) + Calls(-13));
    }

    [Fact]
    public void ElapsedAndFrameTypes()
    {
        var dlg = Open("CDlgEventPlay");
        *(int*)(dlg + 952) = 1000;
        Run("device status 2");
        // Elapsed runs from the first frame after start: 5000 gives 0, 6000 gives 1000, and 6500
        // gives 1500.
        Assert.Equal(new[] { 0, 1000, 1500, 0, 100 }, new[] { 5000, 6000, 6500, 6600, 6700 }.Select(t => { Run($"device frame 75 {t} 8"); return At(dlg, 956); }));
        foreach (int t in new[] { 75, 76, 77, 78, 79, 80 })
            Assert.Equal(t >= 76 && t <= 79, Run($"device frame {t} 6800 8").Contains("PostMessage CDlgEventPlay 1034 0 0"));
        var video = (byte*)At(dlg, 400);
        int frames = At(video, 120), n = Host.Lines.Count;
        Module1.HandleVideoFrame(null, 8, null, 0, 0, dlg);
        // A direct call with type 8 counts a frame and sets elapsed to 200 without posting 1034.
        Assert.Equal((frames + 1, 200), (At(video, 120), At(dlg, 956)));
        Assert.DoesNotContain(Host.Lines.Skip(n), l => l.Contains("1034"));
        Module1.DestroyWindow(At(dlg, 32));
    }

    [Fact]
    public void VideoPlayButtonsAndSlider()
    {
        var dlg = Open("CDlgVideoPlay");
        int h = At(dlg, 32), play = At(dlg, 200);
        Wnd C(int id) => Win32.Children(h).First(w => w.Id == id);
        *(int*)(dlg + 752) = 37;
        Run("click CDlgVideoPlay/1112");
        Assert.Equal((false, true, true, 37), (C(1112).Enabled, C(1114).Enabled, C(1117).Enabled, C(1113).Pos));
        Assert.Contains($"apiStopPlayback {play}", Run("click CDlgVideoPlay/1114"));
        Assert.Equal((true, false), (C(1112).Enabled, C(1114).Enabled));
        // Posts WM_HSCROLL with position 37 in the high word and SB_THUMBPOSITION (4) in the low
        // word.
        Assert.Contains($"PostMessage CDlgVideoPlay WM_HSCROLL {37 << 16 | 4} {C(1113).Handle}", Run("click CDlgVideoPlay/1113"));
        Module1.ShowVideoPlayControl((CDlgVideoPlay*)dlg, 1117, 0);
        Assert.False(C(1117).Visible);
        // 16 is WM_CLOSE. It clears the video pointer and keeps the playback handle.
        Host.Send(h, 16, 0, 0);
        Assert.Equal((0, play), (At(dlg, 196), At(dlg, 200)));
    }
}
