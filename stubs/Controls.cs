// Stand-in for gdi32's GetObject on a bitmap: fills a 32-bit BITMAP (type, width, height, width
// bytes, planes, bits per pixel) from the handle's table entry; other objects give 0.
internal unsafe partial class Module1
{
    internal static unsafe int GetObjectW(void* handle, int size, void* buffer)
    {
        var o = Win32.GdiGet((int)handle);
        if (o == null || o.Kind != "bitmap" || size < 24) return 0;
        int* b = (int*)buffer;
        b[0] = 0; b[1] = o.Width; b[2] = o.Height; b[3] = (o.Width * o.Bits + 15) / 16 * 2; b[5] = 0;
        b[4] = 1 | o.Bits << 16;
        return 24;
    }
}
