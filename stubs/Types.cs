// Stand-in for the Win32, MFC, ATL and STL types the module uses: plain structs at the 32-bit
// sizes and offsets the code reads (handles and pointers stored as 4-byte ints).
using System.Runtime.InteropServices;

/// <summary>MFC's message map: the base map getter and the entries, ended by a zero entry.</summary>
[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct AFX_MSGMAP
{
    [FieldOffset(0)] internal void* pfnGetBaseMap; // void*: Mono 6.8 crashes loading a struct with a function-pointer field
    [FieldOffset(8)] internal AFX_MSGMAP_ENTRY* lpEntries;
}

[StructLayout(LayoutKind.Explicit, Size = 32)]
internal unsafe struct AFX_MSGMAP_ENTRY
{
    [FieldOffset(0)] internal uint nMessage;
    [FieldOffset(4)] internal uint nCode;
    [FieldOffset(8)] internal uint nID;
    [FieldOffset(12)] internal uint nLastID;
    [FieldOffset(16)] internal int nSig;
    [FieldOffset(24)] internal void* pfn;
}

/// <summary>The class descriptor at +0 of every object of the program's classes. The virtual
/// function slots hold the program's functions (null: the MFC base behaviour):
/// GetMessageMap (obj) -> AFX_MSGMAP*, DoDataExchange (obj, CDataExchange*), OnInitDialog (obj) -> int,
/// PreTranslateMessage (obj, tagMSG*) -> int, PreSubclassWindow (obj), PreCreateWindow (obj,
/// tagCREATESTRUCTW*) -> int, OnDraw (obj, CDC*), Create (obj, char* template, CWnd* parent) -> int,
/// Construct (obj) -> obj.</summary>
[StructLayout(LayoutKind.Explicit, Size = 128)]
internal unsafe struct CRuntimeClass
{
    /// <summary>
    /// MFC declares the class name as an 8-bit LPCSTR and has no virtual function slots or control
    /// list in this structure, while this stub keeps a UTF-16 name and adds the slots listed above.
    /// </summary>
    [FieldOffset(0)] internal char* m_lpszClassName;
    [FieldOffset(8)] internal int m_nObjectSize;
    [FieldOffset(12)] internal int m_nTemplateId;
    [FieldOffset(16)] internal void* m_pfnGetBaseClass;
    [FieldOffset(24)] internal void* Construct;
    [FieldOffset(32)] internal void* GetMessageMap;
    [FieldOffset(40)] internal void* DoDataExchange;
    [FieldOffset(48)] internal void* OnInitDialog;
    [FieldOffset(56)] internal void* PreTranslateMessage;
    [FieldOffset(64)] internal void* PreSubclassWindow;
    [FieldOffset(72)] internal void* PreCreateWindow;
    [FieldOffset(80)] internal void* OnDraw;
    [FieldOffset(88)] internal void* Create;
    [FieldOffset(96)] internal int* m_pControls;
    [FieldOffset(104)] internal int m_nControls;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
internal unsafe struct CDataExchange
{
    [FieldOffset(0)] internal int m_bSaveAndValidate;
    [FieldOffset(4)] internal int m_pDlgWnd;
    [FieldOffset(8)] internal int m_idLastControl;
}

[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct CObject { }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CWnd { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CDialog { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 96)] internal struct CView { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 232)] internal struct CFrameWnd { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 80)] internal struct CDocument { }
[StructLayout(LayoutKind.Explicit, Size = 160)] internal struct CControlBar { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CSliderCtrl { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CButton { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CComboBox { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CListCtrl { [FieldOffset(32)] internal int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CMenu { [FieldOffset(4)] internal int m_hMenu; }
[StructLayout(LayoutKind.Explicit, Size = 16)] internal struct CDC { [FieldOffset(4)] internal int m_hDC; [FieldOffset(8)] internal int m_hAttribDC; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CGdiObject { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CBitmap { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CBrush { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CPen { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CPalette { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CRgn { [FieldOffset(4)] internal int m_hObject; }
[StructLayout(LayoutKind.Sequential)] internal struct CRect { internal int left, top, right, bottom; }
[StructLayout(LayoutKind.Sequential)] internal struct CPoint { internal int x, y; }
[StructLayout(LayoutKind.Sequential)] internal struct CSize { internal int cx, cy; }
[StructLayout(LayoutKind.Sequential)] internal struct tagRECT { internal int left, top, right, bottom; }
/// <summary>CArchive over a memory buffer: +24 the mode (bit 0 loading), +28 buffer, +32 size, +36 position.</summary>
[StructLayout(LayoutKind.Explicit, Size = 40)] internal struct CArchive { [FieldOffset(24)] internal int m_nMode; [FieldOffset(28)] internal int m_lpBuf; [FieldOffset(32)] internal int m_nSize; [FieldOffset(36)] internal int m_nPos; }
/// <summary>CArray-like containers: +4 data, +8 size, +12 max size, +16 grow by.</summary>
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct CStringArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct CPtrArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct IntArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct ElementArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct PointerArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct ManagedPointerArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct MenuDataArray { }
[StructLayout(LayoutKind.Explicit, Size = 20)] internal struct ObjectPointerArray { }
/// <summary>CPtrList: +4 head node, +8 tail node, +12 count. A node: +0 next, +4 previous, +8 data.</summary>
[StructLayout(LayoutKind.Explicit, Size = 28)]
internal struct CPtrList
{
    [StructLayout(LayoutKind.Explicit, Size = 12)] internal struct CNode { }
}
[StructLayout(LayoutKind.Explicit, Size = 12)] internal struct __POSITION { }
[StructLayout(LayoutKind.Explicit, Size = 304)] internal struct CFileStatus { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct AFX_EXCEPTION_LINK { }
/// <summary>
/// Like the other empty structs here, only the Win32 size is kept: the MSG fields (hwnd, message,
/// wParam, lParam, time, pt) are not declared, so they can only be reached by raw offsets.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct tagMSG { }
[StructLayout(LayoutKind.Explicit, Size = 12)] internal struct tagNMHDR { }
[StructLayout(LayoutKind.Explicit, Size = 48)] internal struct tagCREATESTRUCTW { }
[StructLayout(LayoutKind.Explicit, Size = 40)] internal struct tagMINMAXINFO { }
[StructLayout(LayoutKind.Explicit, Size = 48)] internal struct tagDRAWITEMSTRUCT { }
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct tagWINDOWPOS { }
[StructLayout(LayoutKind.Explicit, Size = 40)] internal struct tagBITMAPINFOHEADER { }
[StructLayout(LayoutKind.Explicit, Size = 16)] internal struct _GUID { }
internal struct HWND__ { }
internal struct HDC__ { }
internal struct HBRUSH__ { }
internal struct HBITMAP__ { }
internal struct HRGN__ { }
internal struct HINSTANCE__ { }
internal struct HRSRC__ { }

namespace ATL
{
    [StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CTime { }
    [StructLayout(LayoutKind.Explicit, Size = 36)] internal struct CImage { }
    internal struct _ATL_SAFE_ALLOCA_IMPL
    {
        [StructLayout(LayoutKind.Explicit, Size = 4)]
        internal struct AllocaBufferHead
        {
            [StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CAtlSafeAllocBufferNode { }
        }
    }
}

namespace std
{
    internal unsafe struct TreeBase
    {
        internal struct _Node
        {
            /// <summary>
            /// MSVC's tree node also holds the stored value after these fields, but this stub
            /// declares only the links and flags.
            /// </summary>
            internal _Node* _Left;
            internal _Node* _Parent;
            internal _Node* _Right;
            internal sbyte _Color;
            internal sbyte _Isnil;
        }
    }
    internal unsafe struct TreeHeader { internal TreeBase._Node* _Myhead; }
    internal struct NodeAllocator { }
    [StructLayout(LayoutKind.Explicit, Size = 4)] internal struct UniqueHandle { }
    /// <summary>The JSON object map (std::map): 32 bytes.</summary>
    [StructLayout(LayoutKind.Explicit, Size = 32)] internal struct map { }
}
