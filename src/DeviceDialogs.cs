// The device settings dialogs, the event list, PTZ and pan-tilt dialogs: descriptors, templates,
// message maps and the own logic their handlers call.
internal unsafe partial class Module1
{
    /// <summary>
    /// Applies Mfc.Template only to a class whose m_nTemplateId is still 0, then returns that
    /// class. The numbers after the template id come in groups of three, each led by a control id:
    /// 223-225 are the password edits LoadPasswdFields fills, and 1 and 2 are the OK and Cancel
    /// ids.
    /// </summary>
    private static CRuntimeClass* Dlg(CRuntimeClass* c, int templateId, params int[] controls)
    {
        if (c->m_nTemplateId == 0) Mfc.Template(c, templateId, controls);
        return c;
    }

    /// <summary>
    /// Template 400 lists the most controls of these dialogs: 249, the three ids 223-225 also used
    /// by the password dialog, and both OK (1) and Cancel (2).
    /// </summary>
    internal static CRuntimeClass* GetDlgDevInfoClass() => Dlg(Mfc.NewClass("CDlgDevInfo", 228, &GetDlgDevInfoRuntimeClass,
        map: (delegate*<CDlgDevInfo*, AFX_MSGMAP*>)&GetDlgDevInfoMessageMap, ddx: (delegate*<CDlgDevInfo*, CDataExchange*, void>)&DoDataExchangeDevInfo),
        400, 249, 4, 0, 223, 2, 0, 224, 2, 0, 225, 2, 0, 1, 1, 0, 2, 1, 0);

    internal static CRuntimeClass* GetDevManageWifiClass() => Dlg(Mfc.NewClass("CDevManageWifi", 212, &GetDevManageWifiRuntimeClass,
        map: (delegate*<CDevManageWifi*, AFX_MSGMAP*>)&GetDevManageWifiMessageMap, ddx: (delegate*<CDevManageWifi*, CDataExchange*, void>)&DoDataExchangeWifi),
        401, 32104, 3, 0, 2, 1, 0);

    /// <summary>
    /// Template 402's list holds the edits 223-225 that LoadPasswdFields clears. InitPasswdDialog
    /// is given as the init hook here.
    /// </summary>
    internal static CRuntimeClass* GetDevModifyPasswdClass() => Dlg(Mfc.NewClass("CDevModifyPasswd", 120, &GetDevModifyPasswdRuntimeClass,
        map: (delegate*<CDevModifyPasswd*, AFX_MSGMAP*>)&GetDevModifyPasswdMessageMap, ddx: (delegate*<CDevModifyPasswd*, CDataExchange*, void>)&DoDataExchangePasswd,
        init: (delegate*<CDevModifyPasswd*, int>)&InitPasswdDialog), 402, 223, 2, 0, 224, 2, 0, 225, 2, 0, 2, 1, 0);

    internal static CRuntimeClass* GetDlgEmailSettingClass() => Dlg(Mfc.NewClass("CDlgEmailSetting", 216, &GetDlgEmailSettingRuntimeClass,
        map: (delegate*<CDlgEmailSetting*, AFX_MSGMAP*>)&GetDlgEmailSettingMessageMap, ddx: (delegate*<CDlgEmailSetting*, CDataExchange*, void>)&DoDataExchangeEmailSetting),
        403, 1177, 1, 0, 2, 1, 0);

    /// <summary>
    /// Template 404 lists only Cancel (2), the one command its message map handles.
    /// </summary>
    internal static CRuntimeClass* GetDlgDevSchRecClass() => Dlg(Mfc.NewClass("CDlgDevSchRec", 116, &GetDlgDevSchRecRuntimeClass,
        map: (delegate*<CDlgDevSchRec*, AFX_MSGMAP*>)&GetDlgDevSchRecMessageMap, ddx: (delegate*<CDlgDevSchRec*, CDataExchange*, void>)&DoDataExchangeSchRec),
        404, 2, 1, 0);

    internal static CRuntimeClass* GetDlgRemoteInfoClass() => Dlg(Mfc.NewClass("CDlgRemoteInfo", 204, &GetRemoteInfoRuntimeClass,
        map: (delegate*<CDlgRemoteInfo*, AFX_MSGMAP*>)&GetRemoteInfoMessageMap, ddx: (delegate*<CDlgRemoteInfo*, CDataExchange*, void>)&ExchangeRemoteInfoControls),
        405, 249, 4, 0);

    /// <summary>
    /// The largest list in this group after the event list: control 32122 in a group with 8, then
    /// four controls 32106-32112 in groups with 3.
    /// </summary>
    internal static CRuntimeClass* GetDlgRemoteSettingsClass() => Dlg(Mfc.NewClass("CDlgRemoteSettings", 540, &GetRemoteSettingsRuntimeClass,
        map: (delegate*<CDlgRemoteSettings*, AFX_MSGMAP*>)&GetRemoteSettingsMessageMap, ddx: (delegate*<CDlgRemoteSettings*, CDataExchange*, void>)&ExchangeRemoteSettingsControls),
        406, 32122, 8, 0, 32106, 3, 0, 32108, 3, 0, 32110, 3, 0, 32112, 3, 0);

    internal static CRuntimeClass* GetDlgLanSearchClass() => Dlg(Mfc.NewClass("CDlgLanSearch", 200, &GetLanSearchRuntimeClass,
        map: (delegate*<CDlgLanSearch*, AFX_MSGMAP*>)&GetLanSearchMessageMap, ddx: (delegate*<CDlgLanSearch*, CDataExchange*, void>)&ExchangeLanSearchControls),
        407, 32123, 4, 0);

    internal static CRuntimeClass* GetDlgUpdatingFWClass() => Dlg(Mfc.NewClass("CDlgUpdatingFW", 116, &GetUpdatingFWRuntimeClass,
        map: (delegate*<CDlgUpdatingFW*, AFX_MSGMAP*>)&GetUpdatingFWMessageMap, ddx: (delegate*<CDlgUpdatingFW*, CDataExchange*, void>)&ExchangeUpdatingFWData),
        408, 1, 1, 0, 2, 1, 0);

    /// <summary>
    /// Template 409 has no control list. The construct hook sends new objects through
    /// ConstructAboutDlg, which runs InitAboutDialog on them.
    /// </summary>
    internal static CRuntimeClass* GetAboutDlgClass() => Dlg(Mfc.NewClass("CAboutDlg", 116, &GetDialogRuntimeClass,
        map: (delegate*<CAboutDlg*, AFX_MSGMAP*>)&GetAboutDlgMessageMap, ddx: (delegate*<CAboutDlg*, CDataExchange*, void>)&ExchangeAboutDlgData,
        construct: (delegate*<CAboutDlg*, CAboutDlg*>)&ConstructAboutDlg), 409);

    /// <summary>
    /// InitListEventDialog is the init hook. The combo boxes 1208 and 1210 in this list are the two
    /// controls the message map watches for CBN_SELCHANGE.
    /// </summary>
    internal static CRuntimeClass* GetDlgListEventClass() => Dlg(Mfc.NewClass("CDlgListEvent", 792, &GetListEventRuntimeClass,
        map: (delegate*<CDlgListEvent*, AFX_MSGMAP*>)&GetListEventMessageMap, ddx: (delegate*<CDlgListEvent*, CDataExchange*, void>)&ExchangeListEventControls,
        init: (delegate*<CDlgListEvent*, int>)&InitListEventDialog),
        410, 32126, 4, 0, 1103, 8, 0, 1105, 8, 0, 1107, 8, 0, 1111, 8, 0, 1208, 3, 0, 1210, 3, 0, 1212, 3, 0);

    /// <summary>
    /// Like the About dialog, template 411 has no control list. This is the only dialog in this
    /// group with a pretranslate hook, so its messages pass through PreTranslatePTZMessage before
    /// dispatch.
    /// </summary>
    internal static CRuntimeClass* GetDlgPTZClass() => Dlg(Mfc.NewClass("CDlgPTZ", 180, &GetPTZRuntimeClass,
        map: (delegate*<CDlgPTZ*, AFX_MSGMAP*>)&GetPTZMessageMap, ddx: (delegate*<CDlgPTZ*, CDataExchange*, void>)&ExchangePTZControls,
        init: (delegate*<CDlgPTZ*, int>)&InitPTZDialog, pretranslate: (delegate*<CDlgPTZ*, tagMSG*, int>)&PreTranslatePTZMessage), 411);

    /// <summary>
    /// Template 2025 has no control list. A create hook is added, so the window is made through
    /// CreatePanTiltDialog.
    /// </summary>
    internal static CRuntimeClass* GetDialogPanTiltClass() => Dlg(Mfc.NewClass("CDialogPanTilt", 124, &GetDialogPanTiltRuntimeClass,
        map: (delegate*<CDialogPanTilt*, AFX_MSGMAP*>)&GetDialogPanTiltMessageMap, ddx: (delegate*<CDialogPanTilt*, CDataExchange*, void>)&DoDataExchangePanTilt,
        init: (delegate*<CDialogPanTilt*, int>)&InitPanTiltDialog, create: (delegate*<CDialogPanTilt*, char*, CWnd*, int>)&CreatePanTiltDialog), 2025);

    /// <summary>
    /// Each field caches one built map. noEntriesMap is shared by the About, LAN search and remote
    /// settings dialogs, so all three get the same empty map object.
    /// </summary>
    private static AFX_MSGMAP* devInfoMap, wifiMap, passwdMap, emailMap, schRecMap, remoteInfoMap, updatingFWMap, listEventMap, ptzMap, panTiltMap, noEntriesMap;

    /// <summary>
    /// The first call with a null field builds the map with no base map and stores it. Every later
    /// call returns the stored pointer and ignores the entries passed in.
    /// </summary>
    private static AFX_MSGMAP* Once(ref AFX_MSGMAP* map, params Entry[] entries) => map != null ? map : map = Mfc.Map(null, entries);
    /// <summary>
    /// A WM_COMMAND (273) entry with notification code 0 (BN_CLICKED) for the control id, so the
    /// handler runs when that button is clicked.
    /// </summary>
    private static Entry Clicked(uint id, void* handler) => new Entry(273, 0, id, 0, AfxSig.v_v, handler);

    /// <summary>
    /// Each of these five dialogs sends its Cancel (id 2) click to its own close handler.
    /// </summary>
    internal static AFX_MSGMAP* GetDevInfoStaticMessageMap() => Once(ref devInfoMap, Clicked(2, (delegate*<CDlgDevInfo*, void>)&CloseDevInfoDialog));
    internal static AFX_MSGMAP* GetWifiStaticMessageMap() => Once(ref wifiMap, Clicked(2, (delegate*<CDevManageWifi*, void>)&CloseWifiDialog));
    internal static AFX_MSGMAP* GetPasswdStaticMessageMap() => Once(ref passwdMap, Clicked(2, (delegate*<CDevModifyPasswd*, void>)&CloseDevModifyPasswd));
    internal static AFX_MSGMAP* GetEmailSettingStaticMessageMap() => Once(ref emailMap, Clicked(2, (delegate*<CDlgEmailSetting*, void>)&CloseEmailSettingDialog));
    internal static AFX_MSGMAP* GetSchRecStaticMessageMap() => Once(ref schRecMap, Clicked(2, (delegate*<CDlgDevSchRec*, void>)&CloseSchRecDialog));
    /// <summary>
    /// This entry is message 2 (WM_DESTROY), not a command, so the remote info dialog's teardown
    /// runs when its window is destroyed. The parameter b is not read.
    /// </summary>
    internal static AFX_MSGMAP* GetRemoteInfoMessageMap(CDlgRemoteInfo* b) => Once(ref remoteInfoMap, new Entry(2, AfxSig.v_v, (delegate*<CDlgRemoteInfo*, void>)&DestroyRemoteInfoDialog));
    /// <summary>
    /// OK (1) starts the firmware update and Cancel (2) finishes it.
    /// </summary>
    internal static AFX_MSGMAP* GetUpdatingFWThisMessageMap() => Once(ref updatingFWMap,
        Clicked(1, (delegate*<CDlgUpdatingFW*, void>)&OnUpdatingFWStart), Clicked(2, (delegate*<CDlgUpdatingFW*, void>)&OnUpdatingFWFinish));
    /// <summary>
    /// Message 20 (WM_ERASEBKGND) goes to the pan-tilt dialog's own background eraser.
    /// </summary>
    internal static AFX_MSGMAP* GetPanTiltStaticMessageMap() => Once(ref panTiltMap, new Entry(20, AfxSig.b_D, (delegate*<CDialogPanTilt*, CDC*, int>)&OnEraseBackgroundPanTilt));
    /// <summary>
    /// No entries are passed. Whichever of these three getters runs first builds the empty map, and
    /// the other two return that same map.
    /// </summary>
    internal static AFX_MSGMAP* GetAboutDlgThisMessageMap() => Once(ref noEntriesMap);
    internal static AFX_MSGMAP* GetLanSearchThisMessageMap() => Once(ref noEntriesMap);
    internal static AFX_MSGMAP* GetRemoteSettingsThisMessageMap() => Once(ref noEntriesMap);

    /// <summary>A new choice in either filter combo box (CBN_SELCHANGE) puts the other back on its first item.</summary>
    internal static AFX_MSGMAP* GetListEventThisMessageMap() => Once(ref listEventMap,
        new Entry(273, 1, 1208, 0, AfxSig.v_v, (delegate*<CDlgListEvent*, void>)&ResetListEventHeader),
        new Entry(273, 1, 1210, 0, AfxSig.v_v, (delegate*<CDlgListEvent*, void>)&ResetListEventItems));

    /// <summary>WM_DESTROY, WM_LBUTTONUP and ON_WM_CTLCOLOR (each WM_CTLCOLOR... message).</summary>
    internal static AFX_MSGMAP* GetPTZThisMessageMap()
    {
        // A cached map returns early, so the entry array below is built only once.
        if (ptzMap != null) return ptzMap;
        // Two fixed entries plus seven colour entries make nine.
        var e = new Entry[9];
        e[0] = new Entry(2, AfxSig.v_v, (delegate*<CDlgPTZ*, void>)&DestroyPTZWindow);
        e[1] = new Entry(514, AfxSig.v_u_pt, (delegate*<CDlgPTZ*, uint, CPoint, void>)&HandlePTZLButtonUp);
        // Messages 0x132 through 0x138 (0x132 + 6) are the seven WM_CTLCOLOR... messages, from the
        // message box's to the static control's. All of them go to one handler.
        for (uint i = 0; i < 7; i++) e[2 + i] = new Entry(0x132 + i, AfxSig.hbr_D_W_u, (delegate*<CDlgPTZ*, CDC*, CWnd*, uint, HBRUSH__*>)&HandlePTZCtlColor);
        // ptzMap is null here, so Once builds the map from e and stores it.
        return Once(ref ptzMap, e);
    }

    internal static CAboutDlg* ConstructAboutDlg(CAboutDlg* dialog)
    {
        // The construct hook returns the same pointer it was given, after InitAboutDialog has run
        // on it.
        InitAboutDialog(dialog);
        return dialog;
    }

    /// <summary>The timer killed on destroy (its id kept at +140) runs for the dialog's life.</summary>
    internal static int InitPTZDialog(CDlgPTZ* b)
    {
        // Base init runs before the timer starts. Timer id 1 fires every 100 ms on the dialog's
        // window handle (+32).
        CallBaseInitDialog((CDialog*)b);
        *(int*)((byte*)b + 140) = (int)SetTimer(*(int*)((byte*)b + 32), 1, 100, 0);
        // Returning TRUE leaves the choice of focus to the dialog manager.
        return 1;
    }

    /// <summary>The opener sets the view at +788; the list shows in it from the start.</summary>
    internal static int InitListEventDialog(CDlgListEvent* b)
    {
        CallBaseInitDialog((CDialog*)b);
        // The view is filled right after base init, so the list has content when the dialog first
        // shows.
        UpdateListEventView(b);
        return 1;
    }

    /// <summary>The event list (+116) in report view (LVS_REPORT).</summary>
    internal static void ShowListEventPrimary(CDlgListEvent* dialog) => ModifyWndStyle((CWnd*)((byte*)dialog + 116), 3, 1, 0);

    /// <summary>The event list (+116) in icon view (LVS_ICON).</summary>
    internal static void ShowListEventSecondary(CDlgListEvent* dialog) => ModifyWndStyle((CWnd*)((byte*)dialog + 116), 3, 0, 0);

    /// <summary>Template 2025 holds no control the code binds or looks up; TRUE lets the dialog
    /// manager give the focus.</summary>
    internal static int SetupPanTiltControls(CDialogPanTilt* dialog) => 1;

    /// <summary>
    /// Created once when Module1's static fields are set up, and shared by every LoadPasswdFields
    /// call, so setting a field's text allocates nothing.
    /// </summary>
    private static readonly char* noText = Arena.Text("");

    /// <summary>The three password fields (223-225) start empty.</summary>
    internal static void LoadPasswdFields(CDevModifyPasswd* dialog)
    {
        // The loop covers ids 223, 224 and 225 inclusive, the three edits in template 402's list.
        // GetDialogItem must find each one in the created dialog.
        for (int id = 223; id <= 225; id++) SetWndText(GetDialogItem((CWnd*)dialog, id), noText);
    }
}
