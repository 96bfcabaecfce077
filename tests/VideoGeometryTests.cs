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
        Assert.Equal((82, 0, 562, 360), (rect.left, rect.top, rect.right, rect.bottom));
        Assert.Equal("82,0,562,360", Region(wnd, 2364));
        Assert.Equal("0,0,82,360 562,0,644,360", Region(wnd, 2380));
    }
}
