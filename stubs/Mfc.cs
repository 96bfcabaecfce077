// Stand-in for MFC: class descriptors and message-map dispatch by handler shape, command and
// notify routing with reflection, PreTranslateMessage up the parent chain, CWnd::Default, dialogs
// made from their templates, data exchange that really moves and validates text, CString,
// CArchive over a memory buffer, and the AfxThrow... exceptions as C# exceptions.
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>Handler shapes (nSig); the dispatcher unpacks wParam and lParam by them, as MFC does.</summary>
internal enum AfxSig
{
    v_v = 1,        // void (obj)
    v_u,            // void (obj, UINT)                    WM_TIMER, reflected notify codes
    v_NMHDR,        // void (obj, NMHDR*, LRESULT*)        WM_NOTIFY
    l_wl,           // LRESULT (obj, WPARAM, LPARAM)       ON_MESSAGE
    v_u_pt,         // void (obj, UINT, CPoint)            mouse messages
    b_D,            // BOOL (obj, CDC*)                    WM_ERASEBKGND
    i_CREATE,       // int (obj, CREATESTRUCT*)            WM_CREATE
    v_MMI,          // void (obj, MINMAXINFO*)             WM_GETMINMAXINFO
    v_W,            // void (obj, CWnd*)                   WM_SETFOCUS, WM_KILLFOCUS
    v_i,            // void (obj, BOOL)                    WM_ENABLE
    v_b_u,          // void (obj, BOOL, UINT)              WM_SHOWWINDOW
    hbr_D_W_u,      // HBRUSH (obj, CDC*, CWnd*, UINT)     WM_CTLCOLOR
    hbr_D_u,        // HBRUSH (obj, CDC*, UINT)            reflected WM_CTLCOLOR
    v_DRAW,         // void (obj, DRAWITEMSTRUCT*)         reflected WM_DRAWITEM
    v_u_i_i,        // void (obj, UINT, int, int)          WM_SIZE
    i_W_u_u,        // int (obj, CWnd*, UINT, UINT)        WM_MOUSEACTIVATE, WM_SETCURSOR
    v_u_W_b,        // void (obj, UINT, CWnd*, BOOL)       WM_ACTIVATE
    l_u_u_M,        // LRESULT (obj, UINT, UINT, CMenu*)   WM_MENUCHAR
    v_POS,          // void (obj, WINDOWPOS*)              WM_WINDOWPOSCHANGING
    v_u_sz,         // void (obj, UINT, LPCTSTR)           WM_SETTINGCHANGE
    b_v,            // BOOL (obj)                          ON_CONTROL_REFLECT_EX: nonzero stops the parent's handler
    v_i_u_u,        // void (obj, UINT nSBCode, UINT nPos, CScrollBar*) WM_HSCROLL (pos in high word of wParam)
}

internal sealed class CUserException : Exception { internal CUserException() : base("data exchange failed") { } }
internal sealed class CInvalidArgException : Exception { internal CInvalidArgException() : base("invalid argument") { } }
internal sealed class CMemoryException : Exception { internal CMemoryException() : base("out of memory") { } }
internal sealed class COleException : Exception { internal readonly int Hr; internal COleException(int hr) : base($"OLE error 0x{hr:X8}") { Hr = hr; } }
internal sealed class CArchiveException : Exception { internal readonly int Cause; internal CArchiveException(int cause) : base($"archive error {cause}") { Cause = cause; } }

/// <summary>One message-map entry as the own map getters write it.</summary>
internal unsafe readonly struct Entry
{
    internal readonly uint Msg, Code, Id, LastId;
    internal readonly AfxSig Sig;
    internal readonly void* Pfn;
    internal Entry(uint msg, uint code, uint id, uint lastId, AfxSig sig, void* pfn) { Msg = msg; Code = code; Id = id; LastId = lastId; Sig = sig; Pfn = pfn; }
    internal Entry(uint msg, AfxSig sig, void* pfn) : this(msg, 0, 0, 0, sig, pfn) { }
}

internal static unsafe class Mfc
{
    internal const uint WM_REFLECT_BASE = 0xBC00;
    /// <summary>Descriptors of the program's classes by class name, for `open` and the window names.</summary>
    internal static readonly Dictionary<string, int> Classes = new Dictionary<string, int>();

    internal static string ClassName(int obj)
    {
        if (obj == 0 || *(int*)obj == 0) return null;
        return Arena.Read(((CRuntimeClass*)*(int*)obj)->m_lpszClassName);
    }

    internal static CRuntimeClass* Desc(int obj) => obj == 0 ? null : (CRuntimeClass*)*(int*)obj;

    /// <summary>A class's descriptor, made on the first call and kept by class name; the slots
    /// are the class's own functions (see CRuntimeClass), null for the MFC base behaviour.</summary>
    internal static CRuntimeClass* NewClass(string name, int size, delegate*<CRuntimeClass*> getBase, void* map = null,
        void* ddx = null, void* init = null, void* pretranslate = null, void* subclass = null, void* precreate = null,
        void* draw = null, void* create = null, void* construct = null)
    {
        if (Classes.TryGetValue(name, out int existing)) return (CRuntimeClass*)existing;
        var c = (CRuntimeClass*)Arena.Alloc((uint)sizeof(CRuntimeClass));
        c->m_lpszClassName = Arena.Text(name);
        c->m_nObjectSize = size;
        c->m_pfnGetBaseClass = (void*)getBase;
        c->GetMessageMap = map;
        c->DoDataExchange = ddx;
        c->OnInitDialog = init;
        c->PreTranslateMessage = pretranslate;
        c->PreSubclassWindow = subclass;
        c->PreCreateWindow = precreate;
        c->OnDraw = draw;
        c->Create = create;
        c->Construct = construct;
        Classes[name] = (int)c;
        return c;
    }

    /// <summary>Puts the class's descriptor at +0 of an object (or of a member object).</summary>
    internal static void* SetClass(void* obj, CRuntimeClass* c)
    {
        *(int*)obj = (int)c;
        return obj;
    }

    /// <summary>The dialog template: its id and each control as (id, kind, style) with kinds
    /// 1 button, 2 edit, 3 combo box, 4 list, 5 slider, 6 tab, 7 static, 8 plain window.</summary>
    internal static void Template(CRuntimeClass* c, int templateId, params int[] idKindStyle)
    {
        c->m_nTemplateId = templateId;
        c->m_nControls = idKindStyle.Length / 3;
        c->m_pControls = (int*)Arena.Alloc((uint)(idKindStyle.Length * 4));
        for (int i = 0; i < idKindStyle.Length; i++) c->m_pControls[i] = idKindStyle[i];
    }

    private static readonly string[] kinds = { "window", "button", "edit", "combo", "list", "slider", "tab", "static", "window" };

    /// <summary>Builds a message map once: entries of (message, code, first id, last id, shape, handler).</summary>
    internal static AFX_MSGMAP* Map(delegate*<AFX_MSGMAP*> getBase, params Entry[] entries)
    {
        var map = (AFX_MSGMAP*)Arena.Alloc((uint)sizeof(AFX_MSGMAP));
        var e = (AFX_MSGMAP_ENTRY*)Arena.Alloc((uint)((entries.Length + 1) * sizeof(AFX_MSGMAP_ENTRY)));
        for (int i = 0; i < entries.Length; i++)
        {
            var x = entries[i];
            e[i] = new AFX_MSGMAP_ENTRY { nMessage = x.Msg, nCode = x.Code, nID = x.Id, nLastID = x.LastId == 0 ? x.Id : x.LastId, nSig = (int)x.Sig, pfn = x.Pfn };
        }
        map->pfnGetBaseMap = (void*)getBase;
        map->lpEntries = e;
        return map;
    }

    private static AFX_MSGMAP_ENTRY* FindEntry(int obj, uint msg, uint code, uint id)
    {
        var d = Desc(obj);
        if (d == null || d->GetMessageMap == null) return null;
        for (var map = ((delegate*<void*, AFX_MSGMAP*>)d->GetMessageMap)((void*)obj); map != null; map = map->pfnGetBaseMap == null ? null : ((delegate*<AFX_MSGMAP*>)map->pfnGetBaseMap)())
            for (var e = map->lpEntries; e != null && e->nSig != 0; e++)
                if (e->nMessage == msg && e->nCode == code && id >= e->nID && id <= e->nLastID) return e;
        return null;
    }

    private static CWnd* Wnd(int hwnd) => Module1.WndFromHandle(hwnd);

    private static int Call(AFX_MSGMAP_ENTRY* e, int obj, uint msg, uint w, int l)
    {
        void* o = (void*)obj, f = e->pfn;
        CPoint pt = new CPoint { x = (short)(l & 0xFFFF), y = (short)(l >> 16) };
        int result = 0;
        switch ((AfxSig)e->nSig)
        {
            case AfxSig.v_v: ((delegate*<void*, void>)f)(o); break;
            case AfxSig.b_v: result = ((delegate*<void*, int>)f)(o); break;
            case AfxSig.v_u: ((delegate*<void*, uint, void>)f)(o, w); break;
            case AfxSig.v_NMHDR: ((delegate*<void*, tagNMHDR*, int*, void>)f)(o, (tagNMHDR*)l, &result); break;
            case AfxSig.l_wl: result = ((delegate*<void*, uint, int, int>)f)(o, w, l); break;
            case AfxSig.v_u_pt: ((delegate*<void*, uint, CPoint, void>)f)(o, w, pt); break;
            case AfxSig.b_D: result = ((delegate*<void*, CDC*, int>)f)(o, Module1.DcFromHandle((int)w)); break;
            case AfxSig.i_CREATE: result = ((delegate*<void*, tagCREATESTRUCTW*, int>)f)(o, (tagCREATESTRUCTW*)l); break;
            case AfxSig.v_MMI: ((delegate*<void*, tagMINMAXINFO*, void>)f)(o, (tagMINMAXINFO*)l); break;
            case AfxSig.v_W: ((delegate*<void*, CWnd*, void>)f)(o, Wnd((int)w)); break;
            case AfxSig.v_i: ((delegate*<void*, int, void>)f)(o, (int)w); break;
            case AfxSig.v_b_u: ((delegate*<void*, int, uint, void>)f)(o, (int)w, (uint)l); break;
            case AfxSig.hbr_D_W_u: result = (int)((delegate*<void*, CDC*, CWnd*, uint, HBRUSH__*>)f)(o, Module1.DcFromHandle((int)w), Wnd(l), msg - 0x132u); break;
            case AfxSig.hbr_D_u: result = (int)((delegate*<void*, CDC*, uint, HBRUSH__*>)f)(o, Module1.DcFromHandle((int)w), msg - WM_REFLECT_BASE - 0x132u); break;
            case AfxSig.v_DRAW: ((delegate*<void*, tagDRAWITEMSTRUCT*, void>)f)(o, (tagDRAWITEMSTRUCT*)l); break;
            case AfxSig.v_u_i_i: ((delegate*<void*, uint, int, int, void>)f)(o, w, (short)(l & 0xFFFF), (short)(l >> 16)); break;
            case AfxSig.i_W_u_u: result = ((delegate*<void*, CWnd*, uint, uint, int>)f)(o, Wnd((int)w), (uint)(l & 0xFFFF), (uint)l >> 16); break;
            case AfxSig.v_u_W_b: ((delegate*<void*, uint, CWnd*, int, void>)f)(o, w & 0xFFFF, Wnd(l), (int)(w >> 16)); break;
            case AfxSig.l_u_u_M: result = ((delegate*<void*, uint, uint, CMenu*, int>)f)(o, w & 0xFFFF, w >> 16, Module1.MenuFromHandle(l)); break;
            case AfxSig.v_POS: ((delegate*<void*, tagWINDOWPOS*, void>)f)(o, (tagWINDOWPOS*)l); break;
            case AfxSig.v_u_sz: ((delegate*<void*, uint, char*, void>)f)(o, w, (char*)l); break;
            case AfxSig.v_i_u_u: ((delegate*<void*, uint, uint, CWnd*, void>)f)(o, w & 0xFFFF, w >> 16, Wnd(l)); break;
        }
        return result;
    }

    /// <summary>CWnd::WindowProc: commands and notifies go to the control's reflected handler first,
    /// then to the owner's map; other messages to the map; what no entry takes gets the base
    /// behaviour.</summary>
    internal static int WindowProc(Wnd w, uint msg, uint wParam, int lParam)
    {
        int obj = w.Object;
        if (msg == 273 || msg == 78)
        {
            int child = msg == 273 ? lParam : *(int*)lParam;
            uint code = msg == 273 ? wParam >> 16 : *(uint*)(lParam + 8), id = msg == 273 ? wParam & 0xFFFF : *(uint*)(lParam + 4);
            var cw = Win32.Get(child);
            var r = cw != null && cw.Object != 0 ? FindEntry(cw.Object, WM_REFLECT_BASE + msg, code, 0) : null;
            if (r != null)
            {
                int stop = Call(r, cw.Object, msg, wParam, lParam);
                if ((AfxSig)r->nSig != AfxSig.b_v || stop != 0) return 0;
            }
            var e = FindEntry(obj, msg, code, id);
            if (e != null) return Call(e, obj, msg, wParam, lParam);
        }
        else if (FindEntry(obj, msg, 0, 0) is var e && e != null) return Call(e, obj, msg, wParam, lParam);
        return BaseProc(w, msg, wParam, lParam);
    }

    /// <summary>What MFC's base classes and the window kind do with a message no map entry took.</summary>
    internal static int BaseProc(Wnd w, uint msg, uint wParam, int lParam)
    {
        var d = Desc(w.Object);
        switch (msg)
        {
            case 272:
                return d != null && d->OnInitDialog != null ? ((delegate*<void*, int>)d->OnInitDialog)((void*)w.Object) : Module1.CallBaseInitDialog((CDialog*)w.Object);
            case 15:
                if (d != null && d->OnDraw != null)
                {
                    int dc = Win32.GdiNew("dc");
                    ((delegate*<void*, CDC*, void>)d->OnDraw)((void*)w.Object, Module1.DcFromHandle(dc));
                    Win32.Gdi.Remove(dc);
                }
                return 0;
            case 273 when w.Kind == "dialog" && (wParam & 0xFFFF) is uint id && (id == 1 || id == 2):
                if (id == 1 && UpdateData(w.Object, 1) == 0) return 0;
                Module1.EndDialog(w.Handle, (int)id);
                return 0;
            case 130:
                if (w.Object != 0) *(int*)(w.Object + 32) = 0;
                w.Object = 0;
                return 0;
        }
        return DefProc(w, msg, wParam, lParam);
    }

    /// <summary>The window kind's own handling (DefWindowProc and the common controls).</summary>
    internal static int DefProc(Wnd w, uint msg, uint wParam, int lParam)
    {
        switch (msg)
        {
            case 12: w.Text = Arena.Read((char*)lParam); return 1;
            case 13:
                int n = Math.Min(w.Text.Length, (int)wParam - 1);
                for (int i = 0; i < n; i++) ((char*)lParam)[i] = w.Text[i];
                if (wParam > 0) ((char*)lParam)[Math.Max(n, 0)] = '\0';
                return Math.Max(n, 0);
            case 14: return w.Text.Length;
            case 16:
                if (w.Kind == "dialog") Host.Send(w.Handle, 273, 2, 0);
                else Module1.DestroyWindow(w.Handle);
                return 0;
            case 20: return 1;
            case 33: return 1;
            case 132: return 1;
            case 514 when w.Kind == "button" || w.Kind == "checkbox":
                if (w.Enabled && Win32.Get(w.Parent) != null) Host.Send(w.Parent, 273, (uint)(w.Id & 0xFFFF), w.Handle);
                return 0;
            case 240: return w.Check;
            case 241: w.Check = (int)wParam; return 0;
            case 245: Host.Click(w.Handle, 0, 0); return 0;
            case 197: w.Limit = (int)wParam; return 0;
            // combo box
            case 323: w.Items.Add(Arena.Read((char*)lParam)); return w.Items.Count - 1;
            case 324:
                if (wParam >= w.Items.Count) return -1;
                w.Items.RemoveAt((int)wParam);
                return w.Items.Count;
            case 326: return w.Items.Count;
            case 327: return w.Sel;
            case 331: w.Items.Clear(); w.Sel = -1; return 0;
            case 332:
            case 344:
                for (int k = 0; k < w.Items.Count; k++)
                {
                    int at = ((int)wParam + 1 + k) % w.Items.Count;
                    string s = Arena.Read((char*)lParam);
                    if (msg == 344 ? string.Equals(w.Items[at], s, StringComparison.OrdinalIgnoreCase) : w.Items[at].StartsWith(s, StringComparison.OrdinalIgnoreCase)) return at;
                }
                return -1;
            case 334:
                w.Sel = wParam < w.Items.Count ? (int)wParam : -1;
                return w.Sel;
            // slider
            case 1024: return w.Pos;
            case 1029: w.Pos = lParam; return 0;
            case 1030: w.RangeMax = lParam >> 16; return 0;
            // list view
            case 4100: return w.Items.Count;
            case 4105: w.Items.Clear(); return 1;
            case 4150:
                int old = w.Longs.TryGetValue(4150, out int v) ? v : 0;
                uint mask = wParam == 0 ? 0xFFFFFFFF : wParam;
                w.Longs[4150] = (int)((uint)old & ~mask | (uint)lParam & mask);
                return old;
            // tab control
            case 4868: return w.Items.Count;
            case 4875: return w.Sel;
            case 4876:
                int was = w.Sel;
                w.Sel = wParam < w.Items.Count ? (int)wParam : w.Sel;
                return was;
            case 4926:
                int index = Math.Min((int)wParam, w.Items.Count);
                w.Items.Insert(index, Arena.Read((char*)*(int*)(lParam + 12)));
                if (w.Sel < 0) w.Sel = 0;
                return index;
        }
        return 0;
    }

    /// <summary>Sends WM_NOTIFY with the given code from a control to its parent.</summary>
    internal static int Notify(int hwnd, uint code)
    {
        var w = Win32.Get(hwnd);
        var nm = (int*)Arena.Alloc(12);
        nm[0] = hwnd;
        nm[1] = w.Id;
        nm[2] = (int)code;
        int result = Host.Send(w.Parent, 78, (uint)w.Id, (int)nm);
        Arena.Free(nm);
        return result;
    }

    /// <summary>CWinThread::PreTranslateMessage: each window from the target up to the top may take
    /// the message; a dialog's base handling turns Enter and Esc into IDOK and IDCANCEL.</summary>
    internal static bool PreTranslate(int hwnd, uint msg, uint wParam, int lParam)
    {
        var m = (tagMSG*)Arena.Alloc((uint)sizeof(tagMSG));
        *(int*)m = hwnd;
        *(int*)((byte*)m + 4) = (int)msg;
        *(int*)((byte*)m + 8) = (int)wParam;
        *(int*)((byte*)m + 12) = lParam;
        try
        {
            for (var w = Win32.Get(hwnd); w != null; w = Win32.Get(w.Parent))
            {
                var d = Desc(w.Object);
                if (d != null && d->PreTranslateMessage != null ? ((delegate*<void*, tagMSG*, int>)d->PreTranslateMessage)((void*)w.Object, m) != 0
                    : w.Kind == "dialog" && w.Object != 0 && Module1.DialogPreTranslateMessage((CDialog*)w.Object, m) != 0) return true;
            }
            return false;
        }
        finally { Arena.Free(m); }
    }

    /// <summary>UpdateData: runs the object's DoDataExchange; a failed validation returns 0.</summary>
    internal static int UpdateData(int obj, int save)
    {
        var d = Desc(obj);
        if (d == null || d->DoDataExchange == null) return 1;
        var dx = (CDataExchange*)Arena.Alloc((uint)sizeof(CDataExchange));
        dx->m_bSaveAndValidate = save;
        dx->m_pDlgWnd = obj;
        try
        {
            ((delegate*<void*, CDataExchange*, void>)d->DoDataExchange)((void*)obj, dx);
            return 1;
        }
        catch (CUserException) { return 0; }
        finally { Arena.Free(dx); }
    }

    /// <summary>`open Class`: a new object of that class through its descriptor, created as its
    /// Create (or the dialog template) says, owned by the frame, and shown.</summary>
    internal static int Open(string name)
    {
        if (!Classes.TryGetValue(name, out int c)) throw new ArgumentException("no class " + name);
        var d = (CRuntimeClass*)c;
        void* obj = Module1.@new((uint)d->m_nObjectSize);
        *(int*)obj = c;
        if (d->Construct != null) obj = ((delegate*<void*, void*>)d->Construct)(obj);
        CWnd* frame = Module1.WndFromHandle(Host.MainFrame);
        int ok = d->Create != null ? ((delegate*<void*, char*, CWnd*, int>)d->Create)(obj, (char*)d->m_nTemplateId, frame) : Module1.CreateDialogWindow((CDialog*)obj, d->m_nTemplateId, frame);
        if (ok == 0) { Host.Print($"open {name} failed"); return 0; }
        int hwnd = *(int*)((byte*)obj + 32);
        if (Win32.Get(hwnd) is Wnd w && !w.Visible) Module1.ShowWindowByHandle((uint)hwnd, 5);
        return (int)obj;
    }

    /// <summary>CDialog::Create: the dialog window and its template's controls, then WM_INITDIALOG.</summary>
    internal static int CreateDialog(int obj, int templateId, int parent)
    {
        CRuntimeClass* t = Desc(obj);
        if (t == null || t->m_nTemplateId != templateId)
        {
            t = null;
            foreach (int v in Classes.Values)
                if (((CRuntimeClass*)v)->m_nTemplateId == templateId) t = (CRuntimeClass*)v;
        }
        if (t == null) return 0;
        int hwnd = Win32.CreateWindow("dialog", parent, 0, 0x40000000, 0, 0, 400, 300);
        Attach(hwnd, obj);
        for (int i = 0; i < t->m_nControls; i++)
        {
            int id = t->m_pControls[i * 3], kind = t->m_pControls[i * 3 + 1], style = t->m_pControls[i * 3 + 2];
            Win32.CreateWindow(kinds[kind], hwnd, id, 0x50000000u | (uint)style, 10, 10 + 30 * i, 100, 24);
        }
        Host.Send(hwnd, 272, 0, 0);
        return 1;
    }

    internal static void Attach(int hwnd, int obj)
    {
        Win32.Get(hwnd).Object = obj;
        *(int*)(obj + 32) = hwnd;
    }
}
