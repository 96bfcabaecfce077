// The control panel (CCtrlPanel1) with its layout buttons, tab and the two device panels, and the
// device panels' lists of CDevInfo objects.
using ATL;

internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetCtrlPanel1Class()
    {
        // The object size 21484 reaches just past the last int field the panel uses, the selected
        // tab index at +21480 (21480 + 4). The construct hook sets the class pointers of the
        // embedded buttons.
        var c = Mfc.NewClass("CCtrlPanel1", 21484, &GetCtrlPanel1RuntimeClass, map: (delegate*<CCtrlPanel1*, AFX_MSGMAP*>)&GetCtrlPanel1MessageMap,
            ddx: (delegate*<CCtrlPanel1*, CDataExchange*, void>)&DoDataExchangeCtrlPanel1, init: (delegate*<CCtrlPanel1*, int>)&InitCtrlPanel1,
            pretranslate: (delegate*<CCtrlPanel1*, tagMSG*, int>)&PreTranslatePanelMessage, construct: (delegate*<CCtrlPanel1*, CCtrlPanel1*>)&ConstructCtrlPanel1);
        // The four layout buttons are check boxes (BS_AUTOCHECKBOX), which InitButtonStyle marks at +132.
        if (c->m_nControls == 0)
            Mfc.Template(c, 100, 118, 1, 0, 120, 1, 0, 186, 1, 0, 162, 1, 0, 200, 1, 3, 202, 1, 3, 204, 1, 3, 130, 1, 3, 32116, 6, 0, 1275, 1, 0, 1277, 1, 0);
        return c;
    }

    internal static CRuntimeClass* GetPanelLocalClass()
    {
        var c = Mfc.NewClass("CPanelLocalDev", 200, &GetDialogRuntimeClass, map: (delegate*<CPanelLocalDev*, AFX_MSGMAP*>)&GetPanelLocalMessageMap,
            ddx: (delegate*<CPanelLocalDev*, CDataExchange*, void>)&ExchangePanelLocalData, init: (delegate*<CPanelLocalDev*, int>)&InitPanelLocal);
        // The template is added only while the descriptor has no controls, so later calls leave it
        // as it is. The single control, 156, is the device list that ListDevInfos fills.
        if (c->m_nControls == 0) Mfc.Template(c, 101, 156, 4, 0);
        return c;
    }

    internal static CRuntimeClass* GetPanelInternetClass()
    {
        var c = Mfc.NewClass("CPanelInternetDev", 200, &GetDialogRuntimeClass, map: (delegate*<CPanelInternetDev*, AFX_MSGMAP*>)&GetPanelInternetMessageMap,
            ddx: (delegate*<CPanelInternetDev*, CDataExchange*, void>)&ExchangePanelInternetData, init: (delegate*<CPanelInternetDev*, int>)&InitPanelInternet);
        if (c->m_nControls == 0) Mfc.Template(c, 102, 156, 4, 0);
        return c;
    }

    /// <summary>
    /// Each map is built on first request and then served from these fields.
    /// </summary>
    private static AFX_MSGMAP* ctrlPanel1Map, panelLocalMap, panelInternetMap;

    /// <summary>
    /// Commands from 200, 202, 204 and 130, the four layout buttons, go to one handler each.
    /// Notification code -551 (TCN_SELCHANGE) from control 32116, the tab, switches the shown
    /// panel.
    /// </summary>
    internal static AFX_MSGMAP* GetCtrlPanel1StaticMessageMap() => ctrlPanel1Map != null ? ctrlPanel1Map : ctrlPanel1Map = Mfc.Map(null,
        new Entry(273, 0, 200, 0, AfxSig.v_v, (delegate*<CCtrlPanel1*, void>)&HandlePanelSlot1Click),
        new Entry(273, 0, 202, 0, AfxSig.v_v, (delegate*<CCtrlPanel1*, void>)&HandlePanelSlot2Click),
        new Entry(273, 0, 204, 0, AfxSig.v_v, (delegate*<CCtrlPanel1*, void>)&HandlePanelSlot3Click),
        new Entry(273, 0, 130, 0, AfxSig.v_v, (delegate*<CCtrlPanel1*, void>)&HandlePanelSlot4Click),
        new Entry(78, unchecked((uint)-551), 32116, 0, AfxSig.v_NMHDR, (delegate*<CCtrlPanel1*, tagNMHDR*, int*, void>)&OnModeSelectionChanged),
        new Entry(273, 0, 1275, 0, AfxSig.l_wl, (delegate*<CCtrlPanel1*, uint, int, int>)&OnPanelCommand),
        new Entry(273, 0, 1277, 0, AfxSig.v_v, (delegate*<CCtrlPanel1*, void>)&RefreshPanelState));

    /// <summary>Timer ticks refresh the list; message 1025 (sent by ResetWindowState) rebuilds it;
    /// Enter saves and Esc clears instead of ending the panel.</summary>
    internal static AFX_MSGMAP* GetPanelLocalThisMessageMap() => panelLocalMap != null ? panelLocalMap : panelLocalMap = Mfc.Map(null,
        new Entry(24, AfxSig.v_b_u, (delegate*<CPanelLocalDev*, int, uint, void>)&OnPanelLocalShow),
        new Entry(78, unchecked((uint)-3), 156, 0, AfxSig.v_NMHDR, (delegate*<CPanelLocalDev*, tagNMHDR*, int*, void>)&HandlePanelLocalNotify),
        new Entry(275, AfxSig.v_v, (delegate*<CPanelLocalDev*, void>)&UpdatePanelLocalStatus),
        new Entry(1025, AfxSig.v_v, (delegate*<CPanelLocalDev*, void>)&ResetPanelLocalView),
        new Entry(273, 0, 1, 0, AfxSig.v_v, (delegate*<CPanelLocalDev*, void>)&ApplyPanelLocalSettings),
        new Entry(273, 0, 2, 0, AfxSig.v_v, (delegate*<CPanelLocalDev*, void>)&ClearPanelLocalStatus));

    /// <summary>Enter and Esc go to the panel's own pair instead of ending it.</summary>
    internal static AFX_MSGMAP* GetPanelInternetThisMessageMap() => panelInternetMap != null ? panelInternetMap : panelInternetMap = Mfc.Map(null,
        new Entry(273, 0, 1, 0, AfxSig.v_v, (delegate*<CPanelInternetDev*, void>)&OnPanelInternetShow),
        new Entry(273, 0, 2, 0, AfxSig.v_v, (delegate*<CPanelInternetDev*, void>)&OnPanelInternetHide));

    /// <summary>The CButtonST members sit 2124 apart from +120 to +19236; +21468 keeps the grid count.</summary>
    internal static CCtrlPanel1* ConstructCtrlPanel1(CCtrlPanel1* panel)
    {
        // The panel's own class is set before the embedded buttons'. The loop visits +120, +2244,
        // … +19236, which is (19236 - 120) / 2124 + 1 = 10 buttons, matching the ten kind-1
        // controls in the template.
        Mfc.SetClass(panel, GetCtrlPanel1Class());
        for (int at = 120; at <= 19236; at += 2124) Mfc.SetClass((byte*)panel + at, GetButtonSTClass());
        return panel;
    }

    /// <summary>Binds the controls, adds the two tabs, makes the device panels (windows kept at
    /// +21472 and +21476), shows the selected tab's panel and loads the layout buttons' state.</summary>
    internal static int InitCtrlPanel1(CCtrlPanel1* panel)
    {
        CallBaseInitDialog((CDialog*)panel);
        // The int at +21392 is used as the tab control's window handle, the same +32 window-handle
        // offset the other code reads, applied to the member at +21360.
        int tab = *(int*)((byte*)panel + 21392);
        void* item = @new(28);
        // 4926 is TCM_INSERTITEMW. The same 28-byte item is inserted at index 0 and then at 1, and
        // it is freed only after both sends.
        SendMessageW(tab, 4926, 0, (int)item);
        SendMessageW(tab, 4926, 1, (int)item);
        delete(item);
        *(int*)((byte*)panel + 21472) = CreateDevicePanel(GetPanelLocalClass(), (CWnd*)panel);
        *(int*)((byte*)panel + 21476) = CreateDevicePanel(GetPanelInternetClass(), (CWnd*)panel);
        // 4875 is TCM_GETCURSEL. The index is both stored at +21480 and used to pick which device
        // panel is shown.
        ApplyPanelMode(panel, *(int*)((byte*)panel + 21480) = SendMessageW(tab, 4875, 0, 0));
        ApplyPanelSettings(panel);
        // Returning 1 lets the dialog give focus to its first control.
        return 1;
    }

    private static int CreateDevicePanel(CRuntimeClass* c, CWnd* parent)
    {
        // The object is sized from the descriptor and given its class before the window is
        // created. Only the window handle at +32 is returned, not the object.
        void* panel = Mfc.SetClass(@new((uint)c->m_nObjectSize), c);
        CreateDialogWindow((CDialog*)panel, c->m_nTemplateId, parent);
        return *(int*)((byte*)panel + 32);
    }

    internal static void SetPanelGridCount(CCtrlPanel1* panel, int count) => *(int*)((byte*)panel + 21468) = count;

    /// <summary>
    /// Index k pairs layout button k with its pane count. For example, the third button (k = 2)
    /// stands for 9 panes.
    /// </summary>
    private static readonly int[] slotCounts = { 4, 6, 9, 16 };

    /// <summary>Checks the layout button of the grid count and clears the others.</summary>
    internal static void UpdatePanelState(CCtrlPanel1* panel)
    {
        for (int k = 0; k < 4; k++)
        {
            // 8616 is 120 + 4 × 2124, so the four layout buttons are the fifth through eighth
            // embedded buttons, which matches their template order 200, 202, 204, 130.
            byte* button = (byte*)panel + 8616 + k * 2124;
            // Only buttons marked as check boxes at +132 carry a check state.
            if (*(int*)(button + 132) == 0) continue;
            *(int*)(button + 424) = slotCounts[k] == *(int*)((byte*)panel + 21468) ? 1 : 0;
            InvalidateRect(*(int*)(button + 32), null, 1);
        }
    }

    /// <summary>Takes the grid count from the live view's layout mode.</summary>
    internal static void LoadPanelSettings(CCtrlPanel1* panel)
    {
        // Without the live view, the stored grid count stays as it was, and the buttons are still
        // updated from it.
        if (g_P2PCamLiveForPCView != null) SetPanelGridCount(panel, *(int*)((byte*)g_P2PCamLiveForPCView + 96 + 8));
        UpdatePanelState(panel);
    }

    /// <summary>
    /// 1025 is WM_USER + 1, which the local panel's map routes to ResetPanelLocalView.
    /// </summary>
    internal static void ResetWindowState(uint hwnd) => SendMessageW((int)hwnd, 1025, 0, 0);
    /// <summary>
    /// With no callback, each 1000 ms tick arrives as WM_TIMER (275), which the local panel's map
    /// handles.
    /// </summary>
    internal static void StartWindowTimer(int hwnd, uint id) => SetTimer(hwnd, id, 1000, 0);

    internal static int InitPanelLocal(CPanelLocalDev* panel)
    {
        CallBaseInitDialog((CDialog*)panel);
        InitPanelLocalView(panel);
        StartWindowTimer(*(int*)((byte*)panel + 32), 1234);
        return 1;
    }

    /// <summary>Lists the stored devices of one kind (GetDevInfoValue 0: on the local network,
    /// else reached over the internet) by name in list 156 at +116, or only counts them.</summary>
    private static int ListDevInfos(void* panel, int local, bool add)
    {
        int n = 0;
        // The element count is read from +8 of devInfos on each pass.
        for (int i = 0; i < *(int*)((byte*)devInfos + 8); i++)
        {
            var info = (CDevInfo*)*(int*)GetPointerArrayElement(devInfos, i);
            // A local argument of 1 keeps kind 0 devices, and 0 keeps all others.
            if ((GetDevInfoValue(info) == 0 ? 1 : 0) != local) continue;
            // The running count n is the insert index, so the items go in store order without
            // gaps. The name comes from +1724 of each CDevInfo.
            if (add) AddListItem((CListCtrl*)((byte*)panel + 116), n, GetStringData((CString*)((byte*)info + 1724)));
            n++;
        }
        return n;
    }

    internal static void InitPanelLocalList(CPanelLocalDev* panel)
    {
        // 0x21 is LVS_EX_FULLROWSELECT | LVS_EX_GRIDLINES.
        SetListExtendedStyle((CListCtrl*)((byte*)panel + 116), 0x21);
        ResetPanelLocalList(panel);
    }

    internal static void ResetPanelLocalList(CPanelLocalDev* panel)
    {
        // The list is emptied first, so rebuilding never duplicates rows.
        ClearPanelLocalList(panel);
        ListDevInfos(panel, 1, true);
    }

    /// <summary>Rebuilds the list when the local devices no longer match its items.</summary>
    internal static void RefreshPanelLocalStatus(CPanelLocalDev* panel)
    {
        // +148 is the list's window handle (+116 + 32), and 4100 is LVM_GETITEMCOUNT. Only the
        // counts are compared, so an equal count leaves the items as they are.
        if (ListDevInfos(panel, 1, false) != SendMessageW(*(int*)((byte*)panel + 148), 4100, 0, 0)) ResetPanelLocalList(panel);
    }

    /// <summary>
    /// 4105 is LVM_DELETEALLITEMS.
    /// </summary>
    internal static void ClearPanelLocalList(CPanelLocalDev* panel) => SendMessageW(*(int*)((byte*)panel + 148), 4105, 0, 0);
    /// <summary>
    /// The argument 1 makes UpdateData copy control values into the members.
    /// </summary>
    internal static void SavePanelLocalSettings(CPanelLocalDev* panel) => Mfc.UpdateData((int)panel, 1);

    internal static void InitPanelInternetList(CPanelInternetDev* panel)
    {
        SetListExtendedStyle((CListCtrl*)((byte*)panel + 116), 0x21);
        // This only empties the list. LoadPanelInternetDevices fills it.
        SendMessageW(*(int*)((byte*)panel + 148), 4105, 0, 0);
    }

    internal static void LoadPanelInternetDevices(CPanelInternetDev* panel) => ListDevInfos(panel, 0, true);

    /// <summary>The device store: a device a row, its seven strings and its kind (0 local).</summary>
    internal const string DeviceStoreSchema = "CREATE TABLE IF NOT EXISTS devices (name TEXT, field1 TEXT, field2 TEXT, field3 TEXT, "
        + "field4 TEXT, field5 TEXT, field6 TEXT, kind INTEGER NOT NULL DEFAULT 0)";

    /// <summary>Appends a CDevInfo to devInfos for each device in devices.db, made first if missing.</summary>
    internal static void LoadDevInfos()
    {
        void* db = null, statement = null;
        // sqlite3_open creates the file if it is missing. The path is relative to the current
        // directory.
        sqlite3_open("devices.db", &db);
        // Thanks to IF NOT EXISTS, running the schema on every load leaves an existing table
        // untouched.
        sqlite3_prepare16_v2(db, DeviceStoreSchema, -1, &statement, null);
        sqlite3_step(statement);
        sqlite3_finalize(statement);
        sqlite3_prepare16_v2(db, "SELECT * FROM devices", -1, &statement, null);
        CppSQLite3Query query;
        // The query wrapper shares the statement, so the field lookups read the current row.
        query.m_pVM = statement;
        // The column names are pinned so their char pointers stay fixed through the whole loop.
        fixed (char* name = "name", f1 = "field1", f2 = "field2", f3 = "field3", f4 = "field4", f5 = "field5", f6 = "field6", kind = "kind")
            while (sqlite3_step(statement) == 100)
            {
                // 1780 bytes holds the kind at +1776, the last int of the object.
                var info = (CDevInfo*)@new(1780);
                // The column texts stay valid only until the next step, so SetDevInfoFields must
                // use them before the loop steps again.
                SetDevInfoFields(info, GetFieldText16(&query, name), GetFieldText16(&query, f1), GetFieldText16(&query, f2),
                    GetFieldText16(&query, f3), GetFieldText16(&query, f4), GetFieldText16(&query, f5), GetFieldText16(&query, f6));
                *(int*)((byte*)info + 1776) = sqlite3_column_int(statement, GetFieldIndex(&query, kind));
                AppendPointer(devInfos, info);
            }
        // The statement is finalized before the close, because sqlite3_close fails while
        // statements are still open.
        sqlite3_finalize(statement);
        sqlite3_close(db);
    }
}
