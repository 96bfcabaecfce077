// Own classes of the module, kept at the 32-bit sizes and offsets the code reads.
using System.Runtime.InteropServices;

/// <summary>
/// Declares no fields, so the struct is only a block of Size bytes, and code reaches its contents
/// by adding byte offsets to a pointer. The sizes match the allocations the document makes: Start
/// allocates 80 bytes for the document and 21484 for the control panel, and it stores the document
/// pointer at +84 of the 2396-byte view.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 192)] internal struct CVideo { }
[StructLayout(LayoutKind.Explicit, Size = 2424)] internal struct CVideoWnd { }
[StructLayout(LayoutKind.Explicit, Size = 22432)] internal struct CMainFrame { }
[StructLayout(LayoutKind.Explicit, Size = 2396)] internal struct CP2PCamLiveForPCView { }
[StructLayout(LayoutKind.Explicit, Size = 80)] internal struct CP2PCamLiveForPCDoc { }
[StructLayout(LayoutKind.Explicit, Size = 21484)] internal struct CCtrlPanel1 { }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CCtrlPanel2 { }
[StructLayout(LayoutKind.Explicit, Size = 200)] internal struct CPanelLocalDev { }
[StructLayout(LayoutKind.Explicit, Size = 200)] internal struct CPanelInternetDev { }
[StructLayout(LayoutKind.Explicit, Size = 168)] internal struct CDlgFlash { }
[StructLayout(LayoutKind.Explicit, Size = 200)] internal struct CDlgLanSearch { }
[StructLayout(LayoutKind.Explicit, Size = 792)] internal struct CDlgListEvent { }
[StructLayout(LayoutKind.Explicit, Size = 180)] internal struct CDlgPTZ { }
[StructLayout(LayoutKind.Explicit, Size = 204)] internal struct CDlgRemoteInfo { }
[StructLayout(LayoutKind.Explicit, Size = 540)] internal struct CDlgRemoteSettings { }
[StructLayout(LayoutKind.Explicit, Size = 208)] internal struct CDlgSysLogin { }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CDlgSysLoginPW { }
[StructLayout(LayoutKind.Explicit, Size = 960)] internal struct CDlgSysSettings { }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CDlgUpdatingFW { }
[StructLayout(LayoutKind.Explicit, Size = 760)] internal struct CDlgVideoPlay { }
[StructLayout(LayoutKind.Explicit, Size = 996)] internal struct CDlgEventPlay { }
[StructLayout(LayoutKind.Explicit, Size = 228)] internal struct CDlgDevInfo { }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CDlgDevSchRec { }
[StructLayout(LayoutKind.Explicit, Size = 216)] internal struct CDlgEmailSetting { }
[StructLayout(LayoutKind.Explicit, Size = 212)] internal struct CDevManageWifi { }
[StructLayout(LayoutKind.Explicit, Size = 120)] internal struct CDevModifyPasswd { }
[StructLayout(LayoutKind.Explicit, Size = 124)] internal struct CDialogPanTilt { }
[StructLayout(LayoutKind.Explicit, Size = 116)] internal struct CAboutDlg { }
[StructLayout(LayoutKind.Explicit, Size = 100)] internal struct CButtonPv { }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CStaticEx { }
[StructLayout(LayoutKind.Explicit, Size = 84)] internal struct CNiceSliderCtrl { }
[StructLayout(LayoutKind.Explicit, Size = 244)] internal struct CSizingControlBar { }
[StructLayout(LayoutKind.Explicit, Size = 400)] internal struct CDockPageBar { }
[StructLayout(LayoutKind.Explicit, Size = 400)] internal struct CMyDockPageBar { }
[StructLayout(LayoutKind.Explicit, Size = 216)] internal partial struct CAHFloatWnd { }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CPageItem { }
[StructLayout(LayoutKind.Explicit, Size = 16)] internal struct CFullScreenHandler { }
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct BCMenu { }
[StructLayout(LayoutKind.Explicit, Size = 40)] internal struct BCMenuData { }
[StructLayout(LayoutKind.Explicit, Size = 1780)] internal struct CDevInfo { }
[StructLayout(LayoutKind.Explicit, Size = 40)] internal struct CSysSettings { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct CBase64 { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct CHttpRequest { }
[StructLayout(LayoutKind.Explicit, Size = 16)] internal struct CDllIsolationWrapperBase { }
/// <summary>
/// Puts m_bMouseOnButton and m_bPressed at the same offsets, 96 and 100, as CButtonST, which has
/// the same 2124-byte size, so these two fields read the same bytes through either pointer type.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 2124)] internal struct CWinXPButtonST { [FieldOffset(96)] internal int m_bMouseOnButton; [FieldOffset(100)] internal int m_bPressed; }

[StructLayout(LayoutKind.Explicit, Size = 2300)]
internal struct CVideoWndMgr
{
    /// <summary>
    /// The values are not consecutive, so a cast from an int outside 1, 4, 6, 9 and 16 gives an
    /// unnamed mode.
    /// </summary>
    internal enum ENUM_MODE { MODE_1x1 = 1, MODE_4x4 = 4, MODE_6x6 = 6, MODE_9x9 = 9, MODE_16x16 = 16 }
}

/// <summary>The custom button: CButton (84 bytes) then its own fields. +132 is the check-box flag
/// (set from BS_CHECKBOX) and +424 the check state that the control panel reads.</summary>
[StructLayout(LayoutKind.Explicit, Size = 2124)]
internal unsafe struct CButtonST
{
    /// <summary>
    /// Offset 32 holds the window handle here, the same offset Start reads from the control panel
    /// to pass to SetWindowPos.
    /// </summary>
    [FieldOffset(32)] internal int m_hWnd;
    [FieldOffset(84)] internal uint m_nTypeStyle;
    [FieldOffset(88)] internal int m_bIsDefault;
    /// <summary>The same flag: InitButtonStyle sets it as m_bIsDefault, the resets read it as m_bDefault.</summary>
    [FieldOffset(88)] internal int m_bDefault;
    [FieldOffset(96)] internal int m_bMouseOnButton;
    [FieldOffset(100)] internal int m_bPressed;
    [FieldOffset(104)] internal int m_hCursor;
    /// <summary>
    /// The three back and fore colour pairs take eight consecutive 4-byte slots, from 108 to 128.
    /// </summary>
    [FieldOffset(108)] internal uint m_crBack1;
    [FieldOffset(112)] internal uint m_crFore1;
    [FieldOffset(116)] internal uint m_crBack2;
    [FieldOffset(120)] internal uint m_crFore2;
    [FieldOffset(124)] internal uint m_crBack3;
    [FieldOffset(128)] internal uint m_crFore3;
    [FieldOffset(132)] internal int m_bIsCheckBox;
    [FieldOffset(136)] internal CDC m_MaskDC;
    [FieldOffset(152)] internal CGdiObject m_bitmapMask;
    [FieldOffset(424)] internal int m_nCheck;
}

/// <summary>
/// Nothing is mapped between the pointer at 0 and the flag at 8, and the bytes after 16 are left
/// unnamed inside the 24-byte size.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 24)]
internal unsafe struct CGuiFace
{
    [FieldOffset(0)] internal CBitmap* m_pbmpBkgd;
    [FieldOffset(8)] internal int m_bBkgdValid;
    [FieldOffset(12)] internal int m_bBkgdDirty;
}

/// <summary>
/// Uses sequential layout, so the statement pointer is the whole struct.
/// </summary>
internal unsafe struct CppSQLite3Query
{
    internal void* m_pVM;
}

internal partial struct CAHFloatWnd
{
    [StructLayout(LayoutKind.Explicit, Size = 16)] internal struct BORDER_WIDTH { }
}

/// <summary>
/// IsShellType maps GetVersionExW's platform and version numbers onto these values. For example,
/// platform 2 with major version 5 and minor 0 gives Win2000, and major 6 also falls through to
/// WinXP. Platform 1 with minor 10 gives Win98. shellType is zero, so Win32s, until it is assigned.
/// </summary>
internal enum Win32Type { Win32s, WinNT3, Win95, Win98, WinME, WinNT, Win2000, WinXP }

internal struct Progress
{
    /// <summary>
    /// PROCESSING is 0, so each progress field in Statics reads PROCESSING until it is assigned.
    /// </summary>
    internal enum State { PROCESSING, DONE, FAILED }
}

internal class ThisModule { }

[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct NativeHandleSlot { }

/// <summary>
/// The zero value is __uninitialized, the only state in which InitializeModule advances the field.
/// It steps through __initializing and ends at __initialized.
/// </summary>
internal enum __enative_startup_state { __uninitialized, __initializing, __initialized }

namespace Interop
{
    [StructLayout(LayoutKind.Explicit, Size = 4)] internal struct LanguageSupport { }
}

namespace Json
{
    /// <summary>
    /// nullValue is 0, so a zeroed tag reads as the null type.
    /// </summary>
    internal enum ValueType { nullValue, intValue, uintValue, realValue, stringValue, booleanValue, arrayValue, objectValue }

    /// <summary>
    /// The five fields at offset 0 overlap, so writing one changes what the others read, and bool_
    /// looks only at the first byte. The int at 8 and the comment pointer at 16 lie outside that
    /// shared slot.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 24)]
    internal unsafe struct Value
    {
        [FieldOffset(0)] internal long int_;
        [FieldOffset(0)] internal double real_;
        [FieldOffset(0)] internal sbyte* string_;
        [FieldOffset(0)] internal bool bool_;
        [FieldOffset(0)] internal std.map* map_;
        [FieldOffset(8)] internal int bits;
        [FieldOffset(16)] internal sbyte* comments_;
    }

    internal struct DefaultValueAllocator { }
}
