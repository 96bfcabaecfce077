// Stand-in for the MFC and ATL calls the module makes (by their names and the obfuscated ones):
// windows and dialogs, data exchange, CString, CArray/CPtrArray/CPtrList, CArchive over a memory
// buffer, GDI wrappers, runtime classes, and the AfxThrow... exceptions.
using System;
using System.Collections.Generic;
using System.Linq;
using ATL;

internal unsafe partial class Module1
{
    // ---- CWnd ----
    /// <summary>CWnd::Default: the window's own handling of the message it is handling now.</summary>
    internal static unsafe int CallDefaultWndProc(CWnd* wnd)
    {
        int hwnd = *(int*)((byte*)wnd + 32);
        for (int i = Host.Current.Count - 1; i >= 0; i--)
            if (Host.Current[i].hwnd == hwnd && Win32.Get(hwnd) is Wnd w)
                return Mfc.DefProc(w, Host.Current[i].msg, Host.Current[i].w, Host.Current[i].l);
        return 0;
    }

    /// <summary>CWnd::FromHandle: the attached object, else a lasting plain CWnd for the handle.</summary>
    internal static unsafe CWnd* WndFromHandle(int hwnd)
    {
        var w = Win32.Get(hwnd);
        if (w == null) return null;
        // MFC keeps such temporary objects only until its next idle cleanup, but here one object
        // per handle stays for the handle's lifetime, so the same pointer comes back on every
        // call.
        if (w.Object != 0) return (CWnd*)w.Object;
        if (w.Temp == 0)
        {
            w.Temp = (int)Arena.Alloc(84);
            *(int*)(w.Temp + 32) = hwnd;
        }
        return (CWnd*)w.Temp;
    }

    internal static unsafe CWnd* WndFromHandle(HWND__* hwnd) => WndFromHandle((int)hwnd);

    internal static unsafe CWnd* GetDialogItem(CWnd* wnd, int id)
    {
        var c = Win32.Children(wnd->m_hWnd).FirstOrDefault(x => x.Id == id);
        return c == null ? null : WndFromHandle(c.Handle);
    }

    internal static unsafe int EnableWnd(CWnd* wnd, int enable) => EnableWindow(wnd->m_hWnd, enable);
    internal static unsafe int ShowWnd(CWnd* wnd, int cmd) => ShowWindowByHandle((uint)wnd->m_hWnd, cmd);
    internal static unsafe int SetWndPos(CWnd* wnd, int after, int x, int y, int cx, int cy, uint flags) => SetWindowPos(wnd->m_hWnd, after, x, y, cx, cy, flags);
    /// <summary>CWnd::MoveWindow</summary>
    internal static unsafe void MoveWnd(CWnd* wnd, int x, int y, int cx, int cy, int repaint) => SetWindowPos(wnd->m_hWnd, 0, x, y, cx, cy, 4);
    /// <summary>CWnd::OnDestroy</summary>
    internal static unsafe void OnWndDestroy(CWnd* wnd) => CallDefaultWndProc(wnd);
    /// <summary>CWnd::GetDlgCtrlID</summary>
    internal static unsafe int GetWndCtrlId(CWnd* wnd) => wnd == null ? 0 : Win32.Get(wnd->m_hWnd)?.Id ?? 0;

    /// <summary>CWnd::SetFocus: returns the window that had the focus.</summary>
    internal static unsafe CWnd* SetWndFocus(CWnd* wnd) => WndFromHandle(SetFocus(wnd == null ? 0 : wnd->m_hWnd));

    /// <summary>CWnd::SetWindowText</summary>
    internal static unsafe void SetWndText(CWnd* wnd, char* text) => SendMessageW(wnd->m_hWnd, 12, 0, text);
    internal static unsafe void SetWndText(int wnd, int text) => SendMessageW(*(int*)(wnd + 32), 12, 0, text);

    /// <summary>CWnd::ModifyStyle: a nonzero flags value also sends SWP_NOSIZE|NOMOVE|NOZORDER|NOACTIVATE.</summary>
    internal static unsafe int ModifyWndStyle(CWnd* wnd, uint remove, uint add, uint flags)
    {
        int hwnd = wnd->m_hWnd;
        uint style = (uint)GetWindowLongW(hwnd, -16), now = style & ~remove | add;
        if (style == now) return 0;
        SetWindowLongW(hwnd, -16, (int)now);
        if (flags != 0) SetWindowPos(hwnd, 0, 0, 0, 0, 0, flags | 0x17);
        return 1;
    }

    internal static unsafe int WindowMessageBox(CWnd* wnd, char* text, char* caption, uint type)
    {
        // Only prints the text and returns 1 without showing anything. The caption and type are
        // ignored, unlike CWnd::MessageBox, which shows a modal box and returns the button the
        // user pressed.
        Host.Print($"MessageBox \"{Arena.Read(text)}\"");
        return 1;
    }

    internal static unsafe int WindowMessageBox(string text)
    {
        char* t = Arena.Text(text);
        try { return WindowMessageBox(null, t, null, 0); }
        finally { Arena.Free(t); }
    }

    /// <summary>
    /// Always gives the stock white brush and ignores the dc, control and type. MFC's
    /// CWnd::OnCtlColor instead runs the default handling for the message.
    /// </summary>
    internal static unsafe HBRUSH__* WndOnCtlColor(CWnd* wnd, CDC* dc, CWnd* ctl, uint type) => (HBRUSH__*)GetStockObject(0);

    /// <summary>Attaches the dialog's control id to obj and calls its PreSubclassWindow.</summary>
    internal static unsafe int SubclassDialogItem(CWnd* obj, uint id, CWnd* parent)
    {
        var c = parent == null ? null : Win32.Children(parent->m_hWnd).FirstOrDefault(x => x.Id == id);
        if (c == null || c.Object != 0) return 0;
        Mfc.Attach(c.Handle, (int)obj);
        Host.Print($"Subclass {Host.Name(c.Handle)}");
        var d = Mfc.Desc((int)obj);
        if (d != null && d->PreSubclassWindow != null) ((delegate*<void*, void>)d->PreSubclassWindow)(obj);
        return 1;
    }

    // ---- dialogs ----
    internal static unsafe int CreateDialogWindow(CDialog* dialog, int templateId, CWnd* parent)
        => Mfc.CreateDialog((int)dialog, templateId, parent == null ? 0 : parent->m_hWnd);

    /// <summary>CDialog::Create by template name: MAKEINTRESOURCE names are ids.</summary>
    internal static unsafe int CreateDialogWindow(CDialog* dialog, char* templateName, CWnd* parent)
        => (ulong)templateName < 0x10000 ? CreateDialogWindow(dialog, (int)templateName, parent) : int.TryParse(Arena.Read(templateName), out int id) ? CreateDialogWindow(dialog, id, parent) : 0;

    /// <summary>CDialog::OnInitDialog: loads the controls from the members.</summary>
    internal static unsafe int CallBaseInitDialog(CDialog* dialog)
    {
        Mfc.UpdateData((int)dialog, 0);
        return 1;
    }

    /// <summary>The CDialog base part of a dialog object: no window yet.</summary>
    internal static unsafe void InitializeDialogBase(CDialog* dialog)
    {
        if (*(int*)dialog == 0) *(int*)dialog = (int)GetDialogRuntimeClass();
        dialog->m_hWnd = 0;
    }

    internal static unsafe void CancelDialog(CDialog* dialog) => EndDialog(dialog->m_hWnd, 2);

    internal static int EndDialog(int hwnd, int result)
    {
        if (Win32.Get(hwnd) == null) return 0;
        Host.Print($"EndDialog {Host.Name(hwnd)} {result}");
        // Destroys the window at once. Win32 EndDialog only marks a modal dialog to end, and the
        // window is destroyed later when the dialog's message loop returns.
        return DestroyWindow(hwnd);
    }

    /// <summary>CDialog::PreTranslateMessage: Enter and Esc become IDOK and IDCANCEL.</summary>
    internal static unsafe int DialogPreTranslateMessage(CDialog* dialog, tagMSG* msg)
    {
        int m = *(int*)((byte*)msg + 4), key = *(int*)((byte*)msg + 8);
        // Only a WM_KEYDOWN of Enter or Esc is handled, and Enter always sends IDOK. MFC goes
        // through IsDialogMessage, which also does Tab and arrow navigation and sends the default
        // button's id for Enter.
        if (m != 256 || (key != 13 && key != 27)) return 0;
        SendMessageW(dialog->m_hWnd, 273, key == 13 ? 1u : 2u, 0);
        return 1;
    }

    /// <summary>
    /// Returns success without touching the create structure, whereas CView::PreCreateWindow fills
    /// in a window class when none is given.
    /// </summary>
    internal static unsafe int ViewPreCreateWindow(CView* view, tagCREATESTRUCTW* cs) => 1;
    internal static unsafe int IsDocumentModified(CDocument* doc) => *(int*)((byte*)doc + 72);

    /// <summary>CSliderCtrl's destructor.</summary>
    internal static unsafe void DestroySliderCtrl(CSliderCtrl* slider)
    {
        if (slider->m_hWnd != 0) DestroyWindow(slider->m_hWnd);
    }

    internal static unsafe int InsertListItem(CListCtrl* list, uint mask, int item, char* text, uint state, uint stateMask, int image, int param)
    {
        var w = Win32.Get(list->m_hWnd);
        if (w == null || item < 0) return -1;
        // An index past the end appends, as LVM_INSERTITEM does. The mask, state, image and param
        // arguments are ignored, so only the text is kept.
        int at = Math.Min(item, w.Items.Count);
        w.Items.Insert(at, Arena.Read(text));
        Host.Print($"InsertItem {Host.Name(w.Handle)} {at} \"{Arena.Read(text)}\"");
        return at;
    }

    // ---- data exchange ----
    private static unsafe Wnd Control(CDataExchange* dx, int id)
        => Win32.Children(*(int*)(dx->m_pDlgWnd + 32)).FirstOrDefault(x => x.Id == id);

    internal static unsafe void DDX_Control(CDataExchange* dx, int id, CWnd* obj)
    {
        // A missing or already attached control only prints a line here; MFC's DDX_Control stops
        // with an exception when subclassing fails.
        if (obj->m_hWnd == 0 && SubclassDialogItem(obj, (uint)id, (CWnd*)dx->m_pDlgWnd) == 0)
            Host.Print($"DDX_Control: no control {id}");
    }

    internal static unsafe void DDX_Text(CDataExchange* dx, int id, CString* value)
    {
        dx->m_idLastControl = id;
        var c = Control(dx, id);
        if (c == null) return;
        if (dx->m_bSaveAndValidate != 0) AssignText(value, c.Text);
        else SendMessageW(c.Handle, 12, 0, GetStringData(value));
    }

    internal static unsafe void DDV_MaxChars(CDataExchange* dx, CString* value, int max)
    {
        if (dx->m_bSaveAndValidate == 0)
        {
            if (Control(dx, dx->m_idLastControl) is Wnd c) SendMessageW(c.Handle, 197, (uint)max, 0);
            return;
        }
        if (Arena.Read(GetStringData(value)).Length <= max) return;
        WindowMessageBox($"Enter no more than {max} characters.");
        // Throws straight away. CDataExchange::Fail, which MFC uses here, first moves the focus
        // back to the failing control.
        throw new CUserException();
    }

    // ---- CString: 4 bytes holding the arena address of its text ----
    private static readonly char* emptyText = Arena.Text("");

    internal static unsafe char* GetStringData(CString* s) => *(int*)s == 0 ? emptyText : (char*)*(int*)s;

    internal static unsafe void AssignText(CString* s, string text)
    {
        Arena.Free((void*)*(int*)s);
        *(int*)s = text.Length == 0 ? 0 : (int)Arena.Text(text);
    }

    internal static unsafe void AssignString(CString* s, char* text) => AssignText(s, Arena.Read(text));
    internal static unsafe void CopyString(CString* target, CString* source) => *(int*)target = *(int*)source == 0 ? 0 : (int)Arena.Text(Arena.Read((char*)*(int*)source));
    internal static unsafe void DestroyString(CString* s) => AssignText(s, "");
    internal static unsafe void AssignString(CString* target, CString* source) => AssignText(target, Arena.Read(GetStringData(source)));
    internal static unsafe int StringEquals(CString* s, char* text) => Arena.Read(GetStringData(s)) == Arena.Read(text) ? 1 : 0;
    internal static unsafe int CompareStrings(CString* s, char* text) => Math.Sign(string.CompareOrdinal(Arena.Read(GetStringData(s)), Arena.Read(text)));

    // ---- arrays (+4 data, +8 size, +12 capacity) and lists ----
    private static unsafe void SetSize(void* array, int size)
    {
        if (size < 0) AfxThrowInvalidArgException();
        int* a = (int*)array;
        // Shrinking, even to zero, keeps the storage and its capacity, whereas CArray::SetSize(0)
        // frees the data.
        if (size > a[3])
        {
            // Growth doubles the old capacity or jumps to the requested size, whichever is larger.
            // The growBy argument of the public overloads is ignored, unlike CArray, which grows
            // by it.
            int capacity = Math.Max(size, a[3] * 2);
            int* data = (int*)Arena.Alloc((uint)capacity * 4);
            if (a[1] != 0) Buffer.MemoryCopy((void*)a[1], data, capacity * 4L, a[2] * 4L);
            Arena.Free((void*)a[1]);
            a[1] = (int)data;
            a[3] = capacity;
        }
        else if (size > a[2]) Arena.Zero((int*)a[1] + a[2], (size - a[2]) * 4);
        a[2] = size;
    }

    internal static unsafe void SetPointerAtGrow(CPtrArray* array, int index, void* value)
    {
        if (index < 0) AfxThrowInvalidArgException();
        if (index >= ((int*)array)[2]) SetSize(array, index + 1);
        ((int*)((int*)array)[1])[index] = (int)value;
    }

    /// <summary>CArray&lt;int&gt;::SetSize for the two int arrays.</summary>
    internal static unsafe void SetSize(IntArray* array, int size, int growBy) => SetSize(array, size);
    internal static unsafe void SetSize(ElementArray* array, int size, int growBy) => SetSize(array, size);

    /// <summary>CPtrArray's destruction: frees the storage.</summary>
    internal static unsafe void DestroyPtrArray(CPtrArray* array)
    {
        Arena.Free((void*)((int*)array)[1]);
        ((int*)array)[1] = ((int*)array)[2] = ((int*)array)[3] = 0;
    }

    /// <summary>CPtrList::FindIndex: the node at that index from the head, or null.</summary>
    internal static unsafe __POSITION* FindListIndex(CPtrList* list, int index)
    {
        if (index < 0 || index >= ((int*)list)[3]) return null;
        int node = ((int*)list)[1];
        while (index-- > 0 && node != 0) node = *(int*)node;
        return (__POSITION*)node;
    }

    // ---- CArchive: +24 mode (bit 0 loading), +28 buffer, +32 size, +36 position ----
    internal static unsafe CArchive* NewArchive(bool loading, byte[] data = null)
    {
        var ar = (CArchive*)Arena.Alloc((uint)sizeof(CArchive));
        ar->m_nMode = loading ? 1 : 0;
        if (data != null && data.Length > 0)
        {
            ar->m_lpBuf = (int)Arena.Alloc((uint)data.Length);
            for (int i = 0; i < data.Length; i++) ((byte*)ar->m_lpBuf)[i] = data[i];
            ar->m_nSize = data.Length;
        }
        return ar;
    }

    internal static unsafe byte[] ArchiveBytes(CArchive* ar)
    {
        var bytes = new byte[ar->m_nSize];
        for (int i = 0; i < bytes.Length; i++) bytes[i] = ((byte*)ar->m_lpBuf)[i];
        return bytes;
    }

    /// <summary>CArchive::Read: what is left, up to count; returns the bytes read.</summary>
    internal static unsafe uint ArchiveRead(CArchive* ar, void* buffer, uint count)
    {
        if ((ar->m_nMode & 1) == 0) AfxThrowArchiveException(2, 0);
        uint n = Math.Min(count, (uint)(ar->m_nSize - ar->m_nPos));
        Buffer.MemoryCopy((byte*)ar->m_lpBuf + ar->m_nPos, buffer, count, n);
        ar->m_nPos += (int)n;
        return n;
    }

    /// <summary>CArchive::Write: appends, growing the buffer.</summary>
    internal static unsafe void ArchiveWrite(CArchive* ar, void* buffer, uint count)
    {
        if ((ar->m_nMode & 1) != 0) AfxThrowArchiveException(1, 0);
        byte* grown = (byte*)Arena.Alloc((uint)ar->m_nSize + count);
        if (ar->m_nSize > 0) Buffer.MemoryCopy((void*)ar->m_lpBuf, grown, ar->m_nSize, ar->m_nSize);
        Buffer.MemoryCopy(buffer, grown + ar->m_nSize, count, count);
        Arena.Free((void*)ar->m_lpBuf);
        ar->m_lpBuf = (int)grown;
        ar->m_nSize += (int)count;
    }

    /// <summary>CArchive::ReadCount: a WORD, or 0xFFFF then a DWORD.</summary>
    internal static unsafe uint ReadCount(CArchive* ar)
    {
        ushort small;
        if (ArchiveRead(ar, &small, 2) != 2) AfxThrowArchiveException(3, 0);
        if (small != 0xFFFF) return small;
        uint large;
        if (ArchiveRead(ar, &large, 4) != 4) AfxThrowArchiveException(3, 0);
        return large;
    }

    internal static unsafe void WriteCount(CArchive* ar, uint count)
    {
        ushort small = (ushort)Math.Min(count, 0xFFFFu);
        ArchiveWrite(ar, &small, 2);
        if (small == 0xFFFF) ArchiveWrite(ar, &count, 4);
    }

    // ---- GDI wrappers ----
    private static readonly Dictionary<int, int> tempDCs = new Dictionary<int, int>();

    /// <summary>CDC::FromHandle: one lasting CDC object per device context handle.</summary>
    internal static unsafe CDC* DcFromHandle(int hdc)
    {
        // Entries are never removed, not even after DeleteDc clears the handle, so a reused handle
        // number gets the old object back.
        if (hdc == 0) return null;
        if (!tempDCs.TryGetValue(hdc, out int dc))
        {
            tempDCs[hdc] = dc = (int)Arena.Alloc(16);
            ((CDC*)dc)->m_hDC = ((CDC*)dc)->m_hAttribDC = hdc;
        }
        return (CDC*)dc;
    }

    internal static unsafe int AttachDeviceContext(CDC* dc, HDC__* hdc)
    {
        if (hdc == null) return 0;
        dc->m_hDC = dc->m_hAttribDC = (int)hdc;
        return 1;
    }

    /// <summary>CDC::DeleteDC</summary>
    internal static unsafe int DeleteDc(CDC* dc)
    {
        if (dc->m_hDC == 0) return 0;
        int ok = DeleteDC((HDC__*)dc->m_hDC);
        dc->m_hDC = dc->m_hAttribDC = 0;
        return ok;
    }

    internal static unsafe int AttachGdiObject(CGdiObject* obj, void* handle)
    {
        if (handle == null) return 0;
        obj->m_hObject = (int)handle;
        return 1;
    }

    /// <summary>CGdiObject::DeleteObject</summary>
    internal static unsafe int DeleteGdiObject(CGdiObject* obj)
    {
        if (obj == null || obj->m_hObject == 0) return 0;
        int ok = DeleteObject((void*)obj->m_hObject);
        obj->m_hObject = 0;
        return ok;
    }

    private static unsafe CGdiObject* GdiFromHandle(int handle)
    {
        if (handle == 0) return null;
        // Each call makes a new object, so selecting the same handle twice gives two different
        // pointers. MFC's handle map returns one object per handle.
        var o = (CGdiObject*)Arena.Alloc(8);
        o->m_hObject = handle;
        return o;
    }

    internal static unsafe CGdiObject* SelectGdiObject(int hdc, void* handle) => GdiFromHandle((int)SelectObject((HDC__*)hdc, handle));

    /// <summary>CDC::SelectPalette</summary>
    internal static unsafe CPalette* SelectPalette(CDC* dc, CPalette* palette, int background)
        => (CPalette*)GdiFromHandle((int)SelectObject((HDC__*)dc->m_hDC, palette == null ? null : (void*)palette->m_hObject));

    /// <summary>CDC::Draw3dRect: top-left edges in one colour, bottom-right in the other.</summary>
    internal static unsafe void Draw3dRect(CDC* dc, tagRECT* r, uint topLeft, uint bottomRight)
        => Host.Print($"Draw3dRect {r->left},{r->top},{r->right},{r->bottom} 0x{topLeft:X6} 0x{bottomRight:X6}");

    // ---- menus ----
    /// <summary>CMenu::FromHandle</summary>
    internal static unsafe CMenu* MenuFromHandle(int hmenu)
    {
        if (hmenu == 0) return null;
        // As with GDI objects, each call gives a new CMenu rather than the single mapped object
        // MFC returns for a handle.
        var m = (CMenu*)Arena.Alloc(8);
        m->m_hMenu = hmenu;
        return m;
    }

    // ---- base-class handlers that run the default ----
    internal static unsafe void ButtonPreSubclassWindow(CWnd* wnd) { }
    internal static unsafe void ButtonOnSysColorChange(CWnd* wnd) => CallDefaultWndProc(wnd);
    internal static unsafe void WndOnSettingChange(CWnd* wnd, uint flags, char* section) => CallDefaultWndProc(wnd);
    internal static unsafe void ControlBarOnWindowPosChanging(CControlBar* bar, tagWINDOWPOS* pos) => CallDefaultWndProc((CWnd*)bar);
    internal static unsafe int ControlBarOnCreate(CControlBar* bar, tagCREATESTRUCTW* cs) => CallDefaultWndProc((CWnd*)bar) == -1 ? -1 : 0;

    /// <summary>CFrameWnd::ShowControlBar on the frame whose address the bar keeps.</summary>
    internal static unsafe void ShowControlBar(int frame, CControlBar* bar, int show, int delay) => ShowWindowByHandle((uint)bar->m_hWnd, show != 0 ? 5 : 0);

    // ---- runtime classes ----
    internal static unsafe CRuntimeClass* GetObjectRuntimeClass() => Mfc.NewClass("CObject", 4, null);
    internal static unsafe CRuntimeClass* GetWndRuntimeClass() => Mfc.NewClass("CWnd", 84, &GetObjectRuntimeClass);
    internal static unsafe CRuntimeClass* GetDialogRuntimeClass() => Mfc.NewClass("CDialog", 116, &GetWndRuntimeClass);
    internal static unsafe CRuntimeClass* GetFrameWndRuntimeClass() => Mfc.NewClass("CFrameWnd", 232, &GetWndRuntimeClass);
    internal static unsafe CRuntimeClass* GetViewRuntimeClass() => Mfc.NewClass("CView", 96, &GetWndRuntimeClass);
    internal static unsafe CRuntimeClass* GetDocumentRuntimeClass() => Mfc.NewClass("CDocument", 80, &GetObjectRuntimeClass);
    internal static unsafe CRuntimeClass* GetButtonRuntimeClass() => Mfc.NewClass("CButton", 84, &GetWndRuntimeClass);
    internal static unsafe CRuntimeClass* GetSliderRuntimeClass() => Mfc.NewClass("CSliderCtrl", 84, &GetWndRuntimeClass);
    internal static unsafe CRuntimeClass* GetControlBarRuntimeClass() => Mfc.NewClass("CControlBar", 160, &GetWndRuntimeClass);
    /// <summary>RUNTIME_CLASS of the floating mini-frame.</summary>
    internal static unsafe CRuntimeClass* GetMiniDockFrameWndRuntimeClass() => Mfc.NewClass("CMiniDockFrameWnd", 232, &GetFrameWndRuntimeClass);
    /// <summary>RUNTIME_CLASS(CMenu)</summary>
    internal static unsafe CRuntimeClass* GetMenuRuntimeClass() => Mfc.NewClass("CMenu", 8, &GetObjectRuntimeClass);

    /// <summary>CObject::IsKindOf: the object's class or one of its bases.</summary>
    internal static unsafe int IsKindOf(CObject* obj, CRuntimeClass* cls)
    {
        for (var c = obj == null ? null : Mfc.Desc((int)obj); c != null; c = c->m_pfnGetBaseClass == null ? null : ((delegate*<CRuntimeClass*>)c->m_pfnGetBaseClass)())
            if (c == cls) return 1;
        return 0;
    }

    /// <summary>CWnd::GetParentFrame: the nearest parent that is a frame window.</summary>
    internal static unsafe CFrameWnd* GetParentFrame(CWnd* wnd)
    {
        for (int h = GetParent(wnd->m_hWnd); h != 0; h = GetParent(h))
            if (IsKindOf((CObject*)WndFromHandle(h), GetFrameWndRuntimeClass()) != 0) return (CFrameWnd*)WndFromHandle(h);
        return null;
    }

    // ---- exceptions ----
    internal static void AfxThrowInvalidArgException() => throw new CInvalidArgException();
    internal static void AfxThrowMemoryException() => throw new CMemoryException();
    internal static void AfxThrowOleException(int hr) => throw new COleException(hr);
    /// <summary>
    /// The file name argument is dropped, so the exception carries only its cause, unlike MFC,
    /// which stores the name with it.
    /// </summary>
    internal static void AfxThrowArchiveException(int cause, int fileName) => throw new CArchiveException(cause);
    internal static void AfxTryCleanup() { }

    // ---- resources ----
    internal static unsafe HINSTANCE__* AfxFindResourceHandle(ushort id, int type) => (HINSTANCE__*)Resources.ModuleOf(id, type);

    /// <summary>A bitmap handle of the resource's size and depth (the pixels are a renderer's).</summary>
    internal static unsafe HBITMAP__* AfxLoadSysColorBitmap(HINSTANCE__* module, HRSRC__* resource, int mono)
    {
        var header = (byte*)Resources.Load((int)resource);
        if (header == null) return null;
        return (HBITMAP__*)Win32.GdiNew("bitmap", o => { o.Width = *(int*)(header + 4); o.Height = *(int*)(header + 8); o.Bits = *(ushort*)(header + 14); });
    }
}
