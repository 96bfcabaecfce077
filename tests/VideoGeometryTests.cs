/*
 * Checks how the video window letterboxes a frame into a rectangle, splitting it into picture and
 * border regions, and how the play dialog's video object stores its size and audio rates. VideoWnd
 * writes the frame size and two empty regions into a new object.
 */
using System.Linq;
using Xunit;

public unsafe class VideoGeometryTests
{
    private static CVideoWnd* VideoWnd(int frameWidth, int frameHeight)
    {
        var wnd = (CVideoWnd*)Module1.@new((uint)sizeof(CVideoWnd));
        *(int*)((byte*)wnd + 36) = frameWidth;
        *(int*)((byte*)wnd + 40) = frameHeight;
        *(int*)((byte*)wnd + 2364) = (int)Module1.CreateRectRgn(0, 0, 0, 0);
        *(int*)((byte*)wnd + 2380) = (int)Module1.CreateRectRgn(0, 0, 0, 0);
        return wnd;
    }

    private static string Region(CVideoWnd* wnd, int offset)
        => string.Join(" ", Win32.Gdi[*(int*)((byte*)wnd + offset)].Rects.Select(r => $"{r.left},{r.top},{r.right},{r.bottom}"));

    [Fact]
    public void ClipRegionLetterboxesAndKeepsOnlyTheBorder()
    {
        var wnd = VideoWnd(640, 480);
        var rect = new CRect { left = 0, top = 0, right = 644, bottom = 360 };
        Module1.UpdateVideoWndClipRegion(wnd, &rect);
        // 640x480 in 644x360 is limited by height: the width is 360*640/480 = 480, centred with
        // (644-480)/2 = 82.
        Assert.Equal((82, 0, 562, 360), (rect.left, rect.top, rect.right, rect.bottom));
        Assert.Equal("82,0,562,360", Region(wnd, 2364));
        Assert.Equal("0,0,82,360 562,0,644,360", Region(wnd, 2380));
    }

    [Fact]
    public void ClipRegionBarsTopAndBottom()
    {
        var wnd = VideoWnd(640, 480);
        var rect = new CRect { right = 404, bottom = 400 };
        Module1.UpdateVideoWndClipRegion(wnd, &rect);
        // Here the picture spans 2,50 to 402,350, so the border is made of top and bottom bars and
        // two 2-pixel side strips.
        Assert.Equal("0,0,404,50 0,50,2,350 402,50,404,350 0,350,404,400", Region(wnd, 2380));
    }

    [Fact]
    public void VideoRectSizeAndRates()
    {
        Module1.GetVideoPlayClass();
        var dlg = (byte*)Mfc.Open("CDlgVideoPlay");
        var v = (CVideo*)*(int*)(dlg + 196);
        var r = Win32.Get(*(int*)(*(int*)((byte*)v + 8) + 32)).Rect;
        Assert.Equal((300, 10, 600, 310, 310), (r.left, r.top, r.right, r.bottom, *(int*)((byte*)v + 116)));
        Module1.SetVideoFrameSize(v, 640, 480);
        // A zero width or height leaves that axis unchanged, so the three calls end at 320 by 360.
        Module1.SetVideoFrameSize(v, 0, 360);
        Module1.SetVideoFrameSize(v, 320, 0);
        Assert.Equal((320, 360), (*(int*)((byte*)v + 184), *(int*)((byte*)v + 188)));
        Assert.Equal(new[] { 8000d, 11025, 12000, 16000, 22050, 24000, 32000, 44100, 48000, 8000, 8000 },
            new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 255 }.Select(f => Module1.GetAudioSampleRate(v, f)));
        Module1.DestroyWindow(*(int*)(dlg + 32));
    }
}
