// Stand-in for Win32 (user32, gdi32, kernel32): windows with their plain state, messages and a
// queue, timers on a clock that moves only when the user says so, focus and capture, rects, rect
// regions with real combining, GDI objects as handles without pixels, fixed system metrics and
// colours, resources from a table, modules, menus and locale calls. Each call that changes state
// prints a line through Host.Print.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>One window: its handle, tree place, kind, styles, rect, text and per-kind state.</summary>
internal sealed class Wnd
{
    internal int Handle, Parent, Id, Object, Temp;
    internal string Kind = "window";
    internal uint Style, ExStyle;
    internal tagRECT Rect;
    internal string Text = "";
    internal bool Visible, Enabled = true;
    internal int Check, Sel = -1, Pos, Limit, RangeMax = 100;
    /// <summary>0 painted, 1 invalidated, 2 invalidated with its background to erase.</summary>
    internal int Update;
    internal readonly List<string> Items = new List<string>();
    internal readonly Dictionary<int, int> Longs = new Dictionary<int, int>();
}

/// <summary>One GDI object: its kind and the few values the code reads back.</summary>
internal sealed class GdiObject
{
    internal string Kind;
    internal uint Color, BkColor = 0xFFFFFF, TextColor;
    internal int Width, Height, BkMode = 2, Bits;
    internal bool PaletteDevice;
    internal List<tagRECT> Rects = new List<tagRECT>();
    internal readonly Dictionary<string, int> Selected = new Dictionary<string, int>();
}

internal static class Win32
{
    internal static readonly Dictionary<int, Wnd> Windows = new Dictionary<int, Wnd>();
    internal static readonly Dictionary<int, GdiObject> Gdi = new Dictionary<int, GdiObject>();
    internal static readonly List<(int hwnd, uint msg, uint w, int l)> Queue = new List<(int, uint, uint, int)>();
    internal static readonly List<(int hwnd, uint id, long due, uint elapse)> Timers = new List<(int, uint, long, uint)>();
    internal static long Clock;
    internal static int Focus, Capture, NextHandle = 1;

    /// <summary>The module table: the program itself (handle 1) and what LoadLibrary opened.</summary>
    internal static readonly Dictionary<string, int> Modules = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase) { [""] = 1 };

    internal static int NewHandle() => NextHandle++;

    internal static Wnd Get(int hwnd) => hwnd != 0 && Windows.TryGetValue(hwnd, out var w) ? w : null;

    internal static int GdiNew(string kind, Action<GdiObject> init = null)
    {
        var o = new GdiObject { Kind = kind };
        init?.Invoke(o);
        int h = NewHandle();
        Gdi[h] = o;
        return h;
    }

    internal static GdiObject GdiGet(int h) => h != 0 && Gdi.TryGetValue(h, out var o) ? o : null;

    internal static int CreateWindow(string kind, int parent, int id, uint style, int x, int y, int cx, int cy, string text = "")
    {
        // Unlike CreateWindowEx, no WM_NCCREATE, WM_CREATE or other creation message is sent, and
        // only the WS_VISIBLE bit of the style decides visibility.
        int h = NewHandle();
        Windows[h] = new Wnd { Handle = h, Parent = parent, Id = id, Kind = kind, Style = style, Text = text ?? "",
            Rect = new tagRECT { left = x, top = y, right = x + cx, bottom = y + cy }, Visible = (style & 0x10000000) != 0 };
        Host.Print($"CreateWindow {Host.Name(h)} kind {kind}");
        return h;
    }

    internal static IEnumerable<Wnd> Children(int hwnd) => Windows.Values.Where(w => w.Parent == hwnd).OrderBy(w => w.Handle);
}

internal unsafe partial class Module1
{
    // ---- messages ----
    internal static int SendMessageW(int hwnd, uint msg, uint wParam, int lParam) => Host.Send(hwnd, msg, wParam, lParam);
    internal static unsafe int SendMessageW(int hwnd, uint msg, uint wParam, char* lParam) => Host.Send(hwnd, msg, wParam, (int)lParam);

    internal static int PostMessageW(int hwnd, uint msg, uint wParam, int lParam)
    {
        if (Win32.Get(hwnd) == null) return 0;
        Win32.Queue.Add((hwnd, msg, wParam, lParam));
        Host.Print($"PostMessage {Host.Name(hwnd)} {Host.MsgName(msg)} {wParam} {lParam}");
        return 1;
    }

    // ---- timers ----
    internal static uint SetTimer(int hwnd, uint id, uint elapse, int proc)
    {
        // A null window fails here, though SetTimer then makes a thread timer with a new id; proc
        // is not stored, whereas Windows calls it instead of posting WM_TIMER.
        if (Win32.Get(hwnd) == null) return 0;
        Win32.Timers.RemoveAll(t => t.hwnd == hwnd && t.id == id);
        Win32.Timers.Add((hwnd, id, Win32.Clock + elapse, elapse));
        Host.Print($"SetTimer {Host.Name(hwnd)} {id} {elapse}ms");
        return id;
    }

    internal static int KillTimer(int hwnd, uint id)
    {
        int removed = Win32.Timers.RemoveAll(t => t.hwnd == hwnd && t.id == id);
        Host.Print($"KillTimer {Host.Name(hwnd)} {id}{(removed == 0 ? " (none)" : "")}");
        return removed > 0 ? 1 : 0;
    }

    // ---- windows ----
    internal static unsafe int InvalidateRect(int hwnd, tagRECT* rect, int erase)
    {
        var w = Win32.Get(hwnd);
        // The rect is ignored and the whole window is marked; a null window fails, whereas Windows
        // then invalidates all windows.
        if (w == null) return 0;
        Host.Print($"InvalidateRect {Host.Name(hwnd)} erase {erase}");
        w.Update = Math.Max(w.Update, erase != 0 ? 2 : 1);
        return 1;
    }

    internal static unsafe int InvalidateRect(int hwnd, int rect, int erase) => InvalidateRect(hwnd, (tagRECT*)rect, erase);

    /// <summary>Paints at once: WM_ERASEBKGND then WM_PAINT through the window's own handling.</summary>
    internal static int UpdateWindow(int hwnd)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        // UpdateWindow in Windows sends WM_PAINT only when the update region is not empty, but
        // this always marks the window for erasing and paints it.
        w.Update = 2;
        Host.Paint(w);
        return 1;
    }

    internal static int IsWindow(int hwnd) => Win32.Get(hwnd) != null ? 1 : 0;
    internal static int GetParent(int hwnd) => Win32.Get(hwnd)?.Parent ?? 0;

    /// <summary>GW_HWNDNEXT 2, GW_HWNDPREV 3, GW_OWNER 4, GW_CHILD 5.</summary>
    internal static int GetWindow(int hwnd, int cmd)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        // Siblings are in handle order, not z-order. GW_OWNER gives the parent, though a child
        // window has no owner in Windows, and other commands such as GW_HWNDFIRST 0 return hwnd
        // itself.
        if (cmd == 5) return Win32.Children(hwnd).FirstOrDefault()?.Handle ?? 0;
        if (cmd == 4) return w.Parent;
        var siblings = Win32.Children(w.Parent).ToList();
        int i = siblings.FindIndex(s => s.Handle == hwnd) + (cmd == 2 ? 1 : cmd == 3 ? -1 : 0);
        return i >= 0 && i < siblings.Count ? siblings[i].Handle : 0;
    }

    internal static int GetFocus() => Win32.Focus;
    internal static int GetCapture() => Win32.Capture;

    internal static int SetFocus(int hwnd)
    {
        int old = Win32.Focus;
        if (old == hwnd) return old;
        Win32.Focus = hwnd;
        Host.Print($"SetFocus {Host.Name(hwnd)}");
        if (old != 0 && Win32.Get(old) != null) Host.Send(old, 8, (uint)hwnd, 0);
        if (hwnd != 0) Host.Send(hwnd, 7, (uint)old, 0);
        return old;
    }

    internal static int SetCapture(int hwnd)
    {
        int old = Win32.Capture;
        // Windows also sends WM_CAPTURECHANGED to the window losing capture here; this stub sends
        // it only from ReleaseCapture.
        Win32.Capture = hwnd;
        Host.Print($"SetCapture {Host.Name(hwnd)}");
        return old;
    }

    internal static int ReleaseCapture()
    {
        int old = Win32.Capture;
        Win32.Capture = 0;
        Host.Print("ReleaseCapture");
        if (old != 0 && Win32.Get(old) != null) Host.Send(old, 533, 0, 0);
        return 1;
    }

    /// <summary>The next (or previous) visible, enabled sibling of ctl, wrapping around.</summary>
    internal static unsafe int GetNextDlgTabItem(int dialog, HWND__* ctl, int previous)
    {
        // WS_TABSTOP and WS_GROUP are not consulted, unlike Windows, so every visible, enabled
        // child counts as a tab stop.
        var items = Win32.Children(dialog).Where(w => w.Visible && w.Enabled).ToList();
        var all = Win32.Children(dialog).ToList();
        int at = all.FindIndex(w => w.Handle == (int)ctl);
        if (items.Count == 0) return 0;
        for (int step = 1; step <= all.Count; step++)
        {
            var c = all[((at + (previous != 0 ? -step : step)) % all.Count + all.Count) % all.Count];
            if (c.Visible && c.Enabled && c.Handle != (int)ctl) return c.Handle;
        }
        return 0;
    }

    internal static unsafe int GetWindowRect(int hwnd, tagRECT* rect)
    {
        // The stored rect is returned as created or moved, not converted to screen coordinates as
        // Windows does.
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        *rect = w.Rect;
        return 1;
    }

    internal static unsafe int GetWindowRect(int hwnd, uint rect) => GetWindowRect(hwnd, (tagRECT*)rect);

    /// <summary>GWL_STYLE -16 and GWL_EXSTYLE -20 come from the window; other indexes are kept as set.</summary>
    internal static int GetWindowLongW(int hwnd, int index)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        return index == -16 ? (int)w.Style : index == -20 ? (int)w.ExStyle : w.Longs.TryGetValue(index, out int v) ? v : 0;
    }

    internal static int SetWindowLongW(int hwnd, int index, int value)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        int old = GetWindowLongW(hwnd, index);
        if (index == -16) w.Style = (uint)value;
        else if (index == -20) w.ExStyle = (uint)value;
        else w.Longs[index] = value;
        Host.Print($"SetWindowLong {Host.Name(hwnd)} {index} 0x{value:X}");
        return old;
    }

    /// <summary>::ShowWindow: 0 hides, any other command shows.</summary>
    internal static int ShowWindowByHandle(uint hwnd, int cmd)
    {
        var w = Win32.Get((int)hwnd);
        if (w == null) return 0;
        bool was = w.Visible;
        w.Visible = cmd != 0;
        w.Style = w.Visible ? w.Style | 0x10000000 : w.Style & ~0x10000000u;
        Host.Print($"ShowWindow {Host.Name((int)hwnd)} {cmd}");
        if (was != w.Visible) Host.Send((int)hwnd, 24, w.Visible ? 1u : 0u, 0);
        return was ? 1 : 0;
    }

    internal static int EnableWindow(int hwnd, int enable)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        bool was = w.Enabled;
        w.Enabled = enable != 0;
        w.Style = w.Enabled ? w.Style & ~0x08000000u : w.Style | 0x08000000u;
        Host.Print($"EnableWindow {Host.Name(hwnd)} {enable}");
        if (was != w.Enabled) Host.Send(hwnd, 10, (uint)enable, 0);
        return was ? 0 : 1;
    }

    /// <summary>SWP_NOSIZE 1, SWP_NOMOVE 2, SWP_NOZORDER 4, SWP_SHOWWINDOW 64, SWP_HIDEWINDOW 128.</summary>
    internal static int SetWindowPos(int hwnd, int after, int x, int y, int cx, int cy, uint flags)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        var r = w.Rect;
        if ((flags & 2) == 0) { r.right += x - r.left; r.bottom += y - r.top; r.left = x; r.top = y; }
        if ((flags & 1) == 0) { r.right = r.left + cx; r.bottom = r.top + cy; }
        w.Rect = r;
        Host.Print($"SetWindowPos {Host.Name(hwnd)} {r.left},{r.top},{r.right},{r.bottom} flags {flags}");
        if ((flags & 64) != 0) ShowWindowByHandle((uint)hwnd, 5);
        if ((flags & 128) != 0) ShowWindowByHandle((uint)hwnd, 0);
        // WM_SIZE is sent whenever the size flag is clear, even if the size did not change, and
        // carries the window size rather than the client size; after is ignored and no WM_MOVE or
        // WM_WINDOWPOSCHANGED is sent.
        if ((flags & 1) == 0) Host.Send(hwnd, 5, 0, (cy << 16) | (cx & 0xFFFF));
        return 1;
    }

    internal static int DestroyWindow(int hwnd)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        Host.Send(hwnd, 2, 0, 0);
        foreach (var c in Win32.Children(hwnd).ToList()) DestroyWindow(c.Handle);
        Win32.Timers.RemoveAll(t => t.hwnd == hwnd);
        Host.Print($"DestroyWindow {Host.Name(hwnd)}");
        if (Win32.Focus == hwnd) Win32.Focus = 0;
        if (Win32.Capture == hwnd) Win32.Capture = 0;
        Host.Send(hwnd, 130, 0, 0);
        Win32.Windows.Remove(hwnd);
        return 1;
    }

    internal static int SetCursor(uint cursor)
    {
        // Always answers 0, where Windows returns the previous cursor.
        Host.Print($"SetCursor {cursor}");
        return 0;
    }

    /// <summary>SPI_GETDRAGFULLWINDOWS (38) answers 1; other actions are not known.</summary>
    internal static unsafe int SystemParametersInfoW(uint action, uint param, void* value, uint winIni)
    {
        if (action != 38) return 0;
        *(int*)value = 1;
        return 1;
    }

    /// <summary>Fixed plain values: a 1024x768 screen, 4-pixel frames and 1-pixel borders.</summary>
    internal static int GetSystemMetrics(int index) => index switch
    {
        0 => 1024, 1 => 768, 4 => 18, 5 => 1, 6 => 1, 7 => 3, 8 => 3, 32 => 4, 33 => 4, _ => 0,
    };

    /// <summary>Fixed plain colours: COLOR_BTNFACE grey, COLOR_BTNTEXT black, highlights white, shadows dark grey.</summary>
    internal static uint GetSysColor(int index) => index switch
    {
        15 => 0xF0F0F0, 16 => 0xA0A0A0, 18 => 0x000000, 20 => 0xFFFFFF, 5 => 0xFFFFFF, 8 => 0x000000, _ => 0xC0C0C0,
    };

    // ---- rects ----
    internal static unsafe int SetRect(tagRECT* rect, int left, int top, int right, int bottom)
    {
        *rect = new tagRECT { left = left, top = top, right = right, bottom = bottom };
        return 1;
    }

    internal static unsafe int SetRectEmpty(tagRECT* rect) => SetRect(rect, 0, 0, 0, 0);

    internal static unsafe int CopyRect(tagRECT* dest, tagRECT* src)
    {
        if (dest == null || src == null) return 0;
        *dest = *src;
        return 1;
    }

    // ---- regions: lists of disjoint rects ----
    internal static unsafe HRGN__* CreateRectRgn(int left, int top, int right, int bottom)
        => (HRGN__*)Win32.GdiNew("region", o => o.Rects = RectList(left, top, right, bottom));

    internal static int SetRectRgn(int region, int left, int top, int right, int bottom)
    {
        var o = Win32.GdiGet(region);
        if (o == null) return 0;
        o.Rects = RectList(left, top, right, bottom);
        return 1;
    }

    private static List<tagRECT> RectList(int left, int top, int right, int bottom)
        => left < right && top < bottom ? new List<tagRECT> { new tagRECT { left = left, top = top, right = right, bottom = bottom } } : new List<tagRECT>();

    /// <summary>RGN_AND 1, RGN_OR 2, RGN_XOR 3, RGN_DIFF 4, RGN_COPY 5. Returns NULLREGION 1,
    /// SIMPLEREGION 2, COMPLEXREGION 3, or ERROR 0.</summary>
    internal static unsafe int CombineRgn(int dest, HRGN__* src1, HRGN__* src2, int mode)
    {
        var d = Win32.GdiGet(dest);
        var a = Win32.GdiGet((int)src1);
        var b = mode == 5 ? a : Win32.GdiGet((int)src2);
        if (d == null || a == null || b == null || mode < 1 || mode > 5) return 0;
        Func<bool, bool, bool> keep = mode switch
        {
            1 => (x, y) => x && y, 2 => (x, y) => x || y, 3 => (x, y) => x != y, 4 => (x, y) => x && !y, _ => (x, y) => x,
        };
        var xs = a.Rects.Concat(b.Rects).SelectMany(r => new[] { r.left, r.right }).Distinct().OrderBy(v => v).ToList();
        var ys = a.Rects.Concat(b.Rects).SelectMany(r => new[] { r.top, r.bottom }).Distinct().OrderBy(v => v).ToList();
        bool In(List<tagRECT> rs, int x, int y) => rs.Any(r => x >= r.left && x < r.right && y >= r.top && y < r.bottom);
        var result = new List<tagRECT>();
        for (int j = 0; j + 1 < ys.Count; j++)
            for (int i = 0; i + 1 < xs.Count; i++)
            {
                if (!keep(In(a.Rects, xs[i], ys[j]), In(b.Rects, xs[i], ys[j]))) continue;
                int k = result.Count - 1;
                if (k >= 0 && result[k].top == ys[j] && result[k].right == xs[i]) result[k] = new tagRECT { left = result[k].left, top = ys[j], right = xs[i + 1], bottom = ys[j + 1] };
                else result.Add(new tagRECT { left = xs[i], top = ys[j], right = xs[i + 1], bottom = ys[j + 1] });
            }
        for (int k = result.Count - 1; k > 0; k--)
        {
            int up = result.FindIndex(r => r.bottom == result[k].top && r.left == result[k].left && r.right == result[k].right);
            if (up < 0 || up >= k) continue;
            result[up] = new tagRECT { left = result[up].left, top = result[up].top, right = result[up].right, bottom = result[k].bottom };
            result.RemoveAt(k);
        }
        d.Rects = result;
        return result.Count == 0 ? 1 : result.Count == 1 ? 2 : 3;
    }

    internal static unsafe int FillRect(int hdc, tagRECT* rect, HBRUSH__* brush)
    {
        Host.Print($"FillRect {rect->left},{rect->top},{rect->right},{rect->bottom} brush {(int)brush}");
        return 1;
    }

    internal static unsafe int FillRgn(int hdc, HRGN__* region, HBRUSH__* brush)
    {
        var o = Win32.GdiGet((int)region);
        if (o == null) return 0;
        Host.Print($"FillRgn {string.Join(" ", o.Rects.Select(r => $"{r.left},{r.top},{r.right},{r.bottom}"))} brush {(int)brush}");
        return 1;
    }

    // ---- GDI objects ----
    internal static unsafe HBRUSH__* CreateSolidBrush(uint color) => (HBRUSH__*)Win32.GdiNew("brush", o => o.Color = color);
    internal static unsafe void* CreatePen(int style, int width, uint color) => (void*)Win32.GdiNew("pen", o => { o.Color = color; o.Width = width; });

    /// <summary>
    /// Only the size and bit count are kept; planes and the pixel data are ignored.
    /// </summary>
    internal static unsafe HBITMAP__* CreateBitmap(int width, int height, int planes, int bits, void* data)
        => width < 0 || height < 0 ? null : (HBITMAP__*)Win32.GdiNew("bitmap", o => { o.Width = width; o.Height = height; o.Bits = bits; });

    internal static unsafe HDC__* CreateCompatibleDC(HDC__* hdc)
        => (HDC__*)Win32.GdiNew("dc", o => o.PaletteDevice = Win32.GdiGet((int)hdc)?.PaletteDevice ?? false);

    internal static unsafe int DeleteDC(HDC__* hdc) => Win32.Gdi.Remove((int)hdc) ? 1 : 0;

    internal static unsafe int DeleteObject(void* handle)
    {
        if (Win32.GdiGet((int)handle) == null) return 0;
        Win32.Gdi.Remove((int)handle);
        Host.Print($"DeleteObject {(int)handle}");
        return 1;
    }

    /// <summary>Selects into the DC and returns the object of the same kind selected before.</summary>
    internal static unsafe void* SelectObject(HDC__* hdc, void* handle)
    {
        var dc = Win32.GdiGet((int)hdc);
        var o = Win32.GdiGet((int)handle);
        if (dc == null || o == null) return null;
        // A DC starts with nothing selected, so the first selection of a kind returns null where
        // Windows returns the default object, and a region returns its previous handle rather than
        // a region type.
        dc.Selected.TryGetValue(o.Kind, out int old);
        dc.Selected[o.Kind] = (int)handle;
        return (void*)old;
    }

    internal static unsafe void* SelectObject(HDC__* hdc, HBITMAP__* handle) => SelectObject(hdc, (void*)handle);

    /// <summary>Stock objects: WHITE_BRUSH 0 .. NULL_BRUSH 5, made once.</summary>
    private static readonly Dictionary<int, int> stock = new Dictionary<int, int>();
    internal static unsafe void* GetStockObject(int index)
    {
        // Indexes above 5, such as the stock pens and fonts, get a generic kind, and DeleteObject
        // removes a stock handle here.
        if (!stock.TryGetValue(index, out int h)) stock[index] = h = Win32.GdiNew(index <= 5 ? "brush" : "stock");
        return (void*)h;
    }

    internal static unsafe uint SetBkColor(HDC__* hdc, uint color)
    {
        var dc = Win32.GdiGet((int)hdc);
        if (dc == null) return 0xFFFFFFFF;
        uint old = dc.BkColor;
        dc.BkColor = color;
        return old;
    }

    internal static unsafe uint SetTextColor(HDC__* hdc, uint color)
    {
        var dc = Win32.GdiGet((int)hdc);
        if (dc == null) return 0xFFFFFFFF;
        uint old = dc.TextColor;
        dc.TextColor = color;
        return old;
    }

    internal static int GetBkMode(int hdc) => Win32.GdiGet(hdc)?.BkMode ?? 0;

    internal static unsafe int BitBlt(HDC__* dest, int x, int y, int cx, int cy, HDC__* src, int sx, int sy, uint rop) => BitBlt((int)dest, x, y, cx, cy, src, sx, sy, rop);

    internal static unsafe int BitBlt(int dest, int x, int y, int cx, int cy, HDC__* src, int sx, int sy, uint rop)
    {
        if (Win32.GdiGet(dest) == null) return 0;
        Host.Print($"BitBlt {dest} {x},{y} {cx}x{cy} from {(int)src} rop 0x{rop:X}");
        return 1;
    }

    internal static unsafe int StretchBlt(int dest, int x, int y, int cx, int cy, HDC__* src, int sx, int sy, int scx, int scy, uint rop)
    {
        if (Win32.GdiGet(dest) == null) return 0;
        Host.Print($"StretchBlt {dest} {x},{y} {cx}x{cy} from {(int)src} {scx}x{scy} rop 0x{rop:X}");
        return 1;
    }

    /// <summary>RASTERCAPS (38): RC_BITBLT 1 | RC_STRETCHBLT 0x800, plus RC_PALETTE 0x100 on palette
    /// devices; BITSPIXEL (12) 32, or 8 on palette devices.</summary>
    internal static int GetDeviceCaps(int hdc, int index)
    {
        var dc = Win32.GdiGet(hdc);
        if (dc == null) return 0;
        return index == 38 ? 0x801 | (dc.PaletteDevice ? 0x100 : 0) : index == 12 ? (dc.PaletteDevice ? 8 : 32) : 0;
    }

    internal static unsafe int GetDeviceCaps(HDC__* hdc, int index) => GetDeviceCaps((int)hdc, index);
    internal static int RealizePalette(int hdc) => Win32.GdiGet(hdc) != null ? 0 : -1;

    /// <summary>IMAGE_BITMAP (0) copies into a new bitmap handle of the same size; with
    /// LR_COPYRETURNORG (4) a bitmap that already has that size is returned itself.</summary>
    internal static unsafe void* CopyImage(void* handle, int type, int cx, int cy, uint flags)
    {
        var o = Win32.GdiGet((int)handle);
        if (o == null || type != 0) return null;
        // LR_COPYDELETEORG (8) is ignored, so the source bitmap is never deleted, and image types
        // other than IMAGE_BITMAP fail.
        if ((flags & 4) != 0 && (cx == 0 || cx == o.Width) && (cy == 0 || cy == o.Height)) return handle;
        return (void*)Win32.GdiNew("bitmap", n => { n.Width = cx != 0 ? cx : o.Width; n.Height = cy != 0 ? cy : o.Height; n.Bits = o.Bits; });
    }

    // ---- resources and modules ----
    [System.Runtime.InteropServices.DllImport("libdl.so.2")]
    private static extern IntPtr dlopen(string file, int mode);

    internal static unsafe HINSTANCE__* GetModuleHandleW(char* name)
        => Win32.Modules.TryGetValue(Arena.Read(name), out int h) ? (HINSTANCE__*)h : null;

    /// <summary>Loads a library the process can really open; a name that can't be found fails with 0.</summary>
    internal static unsafe HINSTANCE__* LoadLibraryW(char* name)
    {
        string n = Arena.Read(name);
        if (Win32.Modules.TryGetValue(n, out int h)) return (HINSTANCE__*)h;
        if (dlopen(n, 2) == IntPtr.Zero) return null;
        Win32.Modules[n] = h = Win32.NewHandle();
        Host.Print($"LoadLibrary {n}");
        return (HINSTANCE__*)h;
    }

    internal static unsafe HRSRC__* FindResourceW(HINSTANCE__* module, ushort id, int type)
        => Resources.Find((int)module, id, type) is int key && key != 0 ? (HRSRC__*)key : null;

    internal static unsafe HRSRC__* FindResourceW(HINSTANCE__* module, int id, int type) => FindResourceW(module, (ushort)id, type);
    internal static unsafe void* LoadResource(HINSTANCE__* module, HRSRC__* resource) => Resources.Load((int)resource);
    internal static unsafe void* LockResource(void* data) => data;
    internal static unsafe int FreeResource(void* data) => 0;

    /// <summary>LoadImage of a bitmap resource (type 0): a bitmap handle of the resource's size.</summary>
    internal static unsafe void* LoadImageW(HINSTANCE__* module, ushort id, uint type, int cx, int cy, uint flags)
    {
        var res = FindResourceW(module, id, 2);
        // Windows looks only in the module given; falling back to the program's own resources
        // happens only in this stub.
        if (res == null && module != null) res = FindResourceW(null, id, 2);
        if (res == null || type != 0) return null;
        var header = (tagBITMAPINFOHEADER*)Resources.Load((int)res);
        // Width, height and bit count come from the BITMAPINFOHEADER fields biWidth (+4), biHeight
        // (+8) and biBitCount (+14); cx, cy and flags are ignored, so nothing is scaled.
        return (void*)Win32.GdiNew("bitmap", o => { o.Width = *(int*)((byte*)header + 4); o.Height = *(int*)((byte*)header + 8); o.Bits = *(ushort*)((byte*)header + 14); });
    }

    // ---- menus ----
    internal static int ModifyMenuW(int menu, uint position, uint flags, uint id, int data) => Menus.Modify(menu, position, flags, id, data);
    internal static unsafe int ModifyMenuW(int menu, uint position, uint flags, uint id, char* data) => Menus.Modify(menu, position, flags, id, (int)data);
    internal static int GetSubMenu(int menu, int position) => Menus.SubMenu(menu, position);

    // ---- locale ----
    internal static int ThreadUILanguage = 1033;
    internal static uint ThreadLocale = 1033;

    internal static int SetThreadUILanguage(int language)
    {
        ThreadUILanguage = language;
        Host.Print($"SetThreadUILanguage {language}");
        return language;
    }

    internal static int SetThreadLocale(uint locale)
    {
        ThreadLocale = locale;
        Host.Print($"SetThreadLocale {locale}");
        return 1;
    }

    /// <summary>Converts to the ANSI code page (Latin-1 here, '?' for what it lacks). A length of -1
    /// counts the terminator; a zero output size asks for the size needed.</summary>
    internal static unsafe int WideCharToMultiByte(int codePage, int flags, char* wide, int length, sbyte* output, int size, sbyte* defaultChar, int* usedDefault)
    {
        if (wide == null) return 0;
        // The code page, flags and defaultChar are ignored and usedDefault is never written, where
        // Windows reports substitutions through it.
        string s = length < 0 ? new string(wide) + "\0" : new string(wide, 0, length);
        if (size == 0) return s.Length;
        if (size < s.Length) return 0;
        for (int i = 0; i < s.Length; i++) output[i] = (sbyte)(s[i] < 256 ? s[i] : '?');
        return s.Length;
    }
}
