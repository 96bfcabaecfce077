// Stand-in for the Windows message loop and the user: reads one command a line from standard
// input, turns it into messages, timer ticks and camera events, and prints one line for each
// message it dispatches and each host call that changes state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal static unsafe class Host
{
    internal static TextWriter Out;
    internal static readonly List<string> Lines = new List<string>();
    internal static int MainFrame;
    /// <summary>The message each window is handling now, innermost last, for CWnd::Default.</summary>
    internal static readonly List<(int hwnd, uint msg, uint w, int l)> Current = new List<(int, uint, uint, int)>();

    internal static void Print(string line)
    {
        Lines.Add(line);
        Out?.WriteLine(line);
    }

    private static readonly Dictionary<uint, string> names = new Dictionary<uint, string>
    {
        [1] = "WM_CREATE", [2] = "WM_DESTROY", [5] = "WM_SIZE", [7] = "WM_SETFOCUS", [8] = "WM_KILLFOCUS", [10] = "WM_ENABLE",
        [12] = "WM_SETTEXT", [13] = "WM_GETTEXT", [14] = "WM_GETTEXTLENGTH", [15] = "WM_PAINT", [16] = "WM_CLOSE", [20] = "WM_ERASEBKGND",
        [24] = "WM_SHOWWINDOW", [32] = "WM_SETCURSOR", [33] = "WM_MOUSEACTIVATE", [36] = "WM_GETMINMAXINFO", [43] = "WM_DRAWITEM",
        [70] = "WM_WINDOWPOSCHANGING", [78] = "WM_NOTIFY", [130] = "WM_NCDESTROY", [133] = "WM_NCPAINT", [256] = "WM_KEYDOWN",
        [272] = "WM_INITDIALOG", [273] = "WM_COMMAND", [275] = "WM_TIMER", [276] = "WM_HSCROLL", [512] = "WM_MOUSEMOVE",
        [513] = "WM_LBUTTONDOWN", [514] = "WM_LBUTTONUP", [533] = "WM_CAPTURECHANGED",
    };

    internal static string MsgName(uint msg) => names.TryGetValue(msg, out var n) ? n : msg.ToString();

    /// <summary>frame, the object's class name, or Class/ctrlId for a child control.</summary>
    internal static string Name(int hwnd)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return hwnd == 0 ? "(none)" : "#" + hwnd;
        if (hwnd == MainFrame) return "frame";
        string cls = Mfc.ClassName(w.Object);
        if (cls != null && w.Id == 0) return cls;
        var parent = Win32.Get(w.Parent);
        string p = parent == null ? "" : Name(parent.Handle) + "/";
        return p + (w.Id != 0 ? w.Id.ToString() : cls ?? w.Kind + "#" + hwnd);
    }

    internal static int Find(string name)
    {
        if (name == "frame") return MainFrame;
        int slash = name.IndexOf('/');
        string head = slash < 0 ? name : name.Substring(0, slash);
        var top = Win32.Windows.Values.Where(w => Mfc.ClassName(w.Object) == head).OrderByDescending(w => w.Handle).FirstOrDefault()
            ?? (head == "frame" ? Win32.Get(MainFrame) : null);
        if (top == null || slash < 0) return top?.Handle ?? 0;
        int id = int.Parse(name.Substring(slash + 1));
        var queue = new Queue<int>(new[] { top.Handle });
        while (queue.Count > 0)
            foreach (var c in Win32.Children(queue.Dequeue()))
            {
                if (c.Id == id) return c.Handle;
                queue.Enqueue(c.Handle);
            }
        return 0;
    }

    /// <summary>Delivers a message now: to the object's message map where one is attached, else
    /// to the window kind's own handling.</summary>
    internal static int Send(int hwnd, uint msg, uint wParam, int lParam)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return 0;
        if (msg != 13 && msg != 14 && msg != 240) Print($"{MsgName(msg)} -> {Name(hwnd)} {wParam} {lParam}");
        Current.Add((hwnd, msg, wParam, lParam));
        try
        {
            return w.Object != 0 && *(int*)w.Object != 0 ? Mfc.WindowProc(w, msg, wParam, lParam) : Mfc.BaseProc(w, msg, wParam, lParam);
        }
        finally { Current.RemoveAt(Current.Count - 1); }
    }

    /// <summary>Queued keyboard messages go through PreTranslateMessage up the parent chain first;
    /// once the queue is empty, each invalidated window is painted.</summary>
    internal static void Pump()
    {
        while (true)
        {
            if (Win32.Queue.Count == 0)
            {
                var u = Win32.Windows.Values.FirstOrDefault(x => x.Update != 0);
                if (u == null) return;
                Paint(u);
                continue;
            }
            var m = Win32.Queue[0];
            Win32.Queue.RemoveAt(0);
            if (Win32.Get(m.hwnd) == null) continue;
            if (m.msg >= 256 && m.msg <= 264 && Mfc.PreTranslate(m.hwnd, m.msg, m.w, m.l)) continue;
            Send(m.hwnd, m.msg, m.w, m.l);
        }
    }

    /// <summary>WM_ERASEBKGND with a DC when the erase was asked, then WM_PAINT.</summary>
    internal static void Paint(Wnd w)
    {
        bool erase = w.Update == 2;
        w.Update = 0;
        if (erase)
        {
            int dc = Win32.GdiNew("dc");
            Send(w.Handle, 20, (uint)dc, 0);
            Win32.Gdi.Remove(dc);
        }
        if (Win32.Get(w.Handle) != null) Send(w.Handle, 15, 0, 0);
    }

    /// <summary>Moves the clock, firing each due timer as WM_TIMER in time order.</summary>
    internal static void Tick(long ms)
    {
        long end = Win32.Clock + ms;
        while (true)
        {
            var due = Win32.Timers.Where(t => t.due <= end).OrderBy(t => t.due).Cast<(int hwnd, uint id, long due, uint elapse)?>().FirstOrDefault();
            if (due == null) break;
            var t = due.Value;
            Win32.Clock = t.due;
            int i = Win32.Timers.IndexOf(t);
            Win32.Timers[i] = (t.hwnd, t.id, t.due + Math.Max(1u, t.elapse), t.elapse);
            Send(t.hwnd, 275, t.id, 0);
            Pump();
        }
        Win32.Clock = end;
    }

    /// <summary>Reads commands until end of input, "quit", or the frame closing; then closes the frame.</summary>
    internal static void Run(TextReader input)
    {
        string line;
        Pump();
        while (Win32.Get(MainFrame) != null && (line = input.ReadLine()) != null)
        {
            var a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) continue;
            if (a[0] == "quit") break;
            try { Command(a); }
            catch (Exception e) when (!(e is OutOfMemoryException)) { Print($"error: {e.GetType().Name}: {e.Message}"); }
            Pump();
        }
        if (Win32.Get(MainFrame) != null) Send(MainFrame, 16, 0, 0);
        Pump();
    }

    internal static void Command(string[] a)
    {
        int Win(string n) => Find(n) is int h && h != 0 ? h : throw new ArgumentException("no window " + n);
        int Num(int i) => i < a.Length ? (int)long.Parse(a[i]) : 0;
        switch (a[0])
        {
            case "click": Click(Win(a[1]), Num(2), Num(3)); break;
            case "key": Module1.PostMessageW(Win(a[1]), 256, (uint)Num(2), 0); break;
            case "send":
            case "post":
                int l = a.Length > 4 && !long.TryParse(a[4], out _) ? (int)Arena.Text(string.Join(" ", a.Skip(4))) : Num(4);
                if (a[0] == "send") Print("result " + Send(Win(a[1]), (uint)Num(2), (uint)Num(3), l));
                else Module1.PostMessageW(Win(a[1]), (uint)Num(2), (uint)Num(3), l);
                break;
            case "tick": Tick(Num(1)); break;
            case "open": Mfc.Open(a[1]); break;
            case "device": P2P.Deliver(a); break;
            case "windows": foreach (var w in Win32.Windows.Values.Where(w => Win32.Get(w.Parent) == null)) Tree(w, 0); break;
            default: Print("unknown command " + a[0]); break;
        }
    }

    private static void Tree(Wnd w, int depth)
    {
        string state = w.Kind switch
        {
            "button" or "checkbox" => $" check {Send(w.Handle, 240, 0, 0)}",
            "combo" or "list" or "tab" => $" items {w.Items.Count} sel {w.Sel}",
            "slider" => $" pos {w.Pos}",
            "edit" => w.Limit != 0 ? $" limit {w.Limit}" : "",
            _ => "",
        };
        Print($"{new string(' ', depth * 2)}{Name(w.Handle)} [{w.Kind}] {w.Rect.left},{w.Rect.top},{w.Rect.right},{w.Rect.bottom}"
            + $"{(w.Visible ? " visible" : " hidden")}{(w.Enabled ? "" : " disabled")} style 0x{w.Style:X} ex 0x{w.ExStyle:X}"
            + $"{(w.Text.Length > 0 ? " \"" + w.Text + "\"" : "")}{state}");
        foreach (var c in Win32.Children(w.Handle)) Tree(c, depth + 1);
    }

    /// <summary>A tab or combo box click selects the next item (a combo box's if it has one) and
    /// notifies the parent; anything else gets the mouse press and release at x,y (client coordinates).</summary>
    internal static void Click(int hwnd, int x, int y)
    {
        var w = Win32.Get(hwnd);
        if (w.Kind == "combo")
        {
            if (w.Items.Count > 0) w.Sel = (w.Sel + 1) % w.Items.Count;
            Send(w.Parent, 273, (1u << 16) | (uint)(w.Id & 0xFFFF), hwnd);
            return;
        }
        if (w.Kind == "tab")
        {
            if (w.Items.Count == 0) return;
            Mfc.Notify(hwnd, unchecked((uint)-552));
            w.Sel = (w.Sel + 1) % w.Items.Count;
            Mfc.Notify(hwnd, unchecked((uint)-551));
            return;
        }
        int point = (y << 16) | (x & 0xFFFF);
        Send(hwnd, 513, 1, point);
        Pump();
        if (Win32.Get(hwnd) != null) Send(hwnd, 514, 0, point);
    }
}
