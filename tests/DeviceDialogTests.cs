/*
 * Opens the module's device dialogs by class name through the host, feeds their controls text and
 * clicks through scripted commands, and checks validation, data exchange, closing and timers
 * through window state, log lines and fields read at byte offsets in the dialog objects.
 */
using Xunit;

public unsafe class DeviceDialogTests
{
    /// <summary>
    /// Obtains every dialog's runtime class once before any test runs, so each is available when a
    /// dialog is opened by name.
    /// </summary>
    static DeviceDialogTests()
    {
        Module1.GetDlgDevInfoClass(); Module1.GetDevManageWifiClass(); Module1.GetDevModifyPasswdClass(); Module1.GetDlgEmailSettingClass();
        Module1.GetDlgDevSchRecClass(); Module1.GetDlgRemoteInfoClass(); Module1.GetDlgRemoteSettingsClass(); Module1.GetDlgLanSearchClass();
        Module1.GetDlgUpdatingFWClass(); Module1.GetAboutDlgClass(); Module1.GetDlgListEventClass(); Module1.GetDlgPTZClass(); Module1.GetDialogPanTiltClass();
    }

    private static void Do(params string[] command) => Host.Command(command);
    /// <summary>
    /// Reads the window handle kept at offset 32 of a window object; Win32.Get returns null for it
    /// once the dialog is destroyed.
    /// </summary>
    private static int Hwnd(int obj) => *(int*)(obj + 32);
    private static string Text(int obj, int offset) => Arena.Read(Module1.GetStringData((ATL.CString*)(obj + offset)));

    [Fact]
    public void DeviceInfoValidatesWifiComboAndPasswordFields()
    {
        int info = Mfc.Open("CDlgDevInfo");
        // 21 characters in edit 224 is one past that field's limit, so OK shows the message box
        // and the dialog stays open.
        Do("send", "CDlgDevInfo/224", "12", "0", new string('x', 21));
        Do("click", "CDlgDevInfo/1");
        Assert.Contains("MessageBox \"Enter no more than 20 characters.\"", Host.Lines);
        Assert.NotNull(Win32.Get(Hwnd(info)));
        // Exactly 20 characters pass, the dialog closes and the text lands in the string at offset
        // 212.
        Do("send", "CDlgDevInfo/224", "12", "0", new string('x', 20));
        Do("click", "CDlgDevInfo/1");
        Assert.Null(Win32.Get(Hwnd(info)));
        Assert.Equal(new string('x', 20), Text(info, 212));

        int wifi = Mfc.Open("CDevManageWifi");
        // Each send of message 323 adds one SSID to combo 32104, whose object sits at offset 128
        // of the dialog.
        foreach (var ssid in new[] { "Home", "Office", "Cafe" }) Do("send", "CDevManageWifi/32104", "323", "0", ssid);
        var combo = (CComboBox*)(wifi + 128);
        // Selecting index 2 returns it and moves the control's selection; the count and the search
        // for "Office" agree with the three added items.
        Assert.Equal(2, Module1.SelectComboItem(combo, 2));
        Assert.Equal(2, Win32.Get(combo->m_hWnd).Sel);
        Assert.Equal((3, 1, 3), (Module1.GetComboItemCount(combo), Module1.FindComboItem(combo, Arena.Text("Office")), Win32.Get(combo->m_hWnd).Items.Count));

        int passwd = Mfc.Open("CDevModifyPasswd");
        // Opening the password dialog logs message 128 to it, and the three edits 223 to 225 are
        // each limited to 15 characters.
        Assert.Contains("128 -> CDevModifyPasswd 1 0", Host.Lines);
        for (int id = 223; id <= 225; id++) Assert.Equal(15, Win32.Get(Module1.GetDialogItem((CWnd*)passwd, id)->m_hWnd).Limit);
    }

    [Theory]
    [InlineData(224, 212, 20)]
    [InlineData(223, 220, 64)]
    [InlineData(225, 224, 15)]
    public void DeviceInfoTextMovesBothWaysAndFailsOnePastItsLimit(int id, int offset, int limit)
    {
        int info = Mfc.Open("CDlgDevInfo");
        Module1.AssignText((ATL.CString*)(info + offset), "cam");
        // Passing 0 copies the string into its edit and sets the edit's limit; passing 1 reads it
        // back and returns 0 when the text is one character over.
        Mfc.UpdateData(info, 0);
        var edit = Win32.Get(Module1.GetDialogItem((CWnd*)info, id)->m_hWnd);
        Assert.Equal(("cam", limit), (edit.Text, edit.Limit));
        edit.Text = new string('y', limit + 1);
        Assert.Equal(0, Mfc.UpdateData(info, 1));
        edit.Text = new string('y', limit);
        Assert.Equal(1, Mfc.UpdateData(info, 1));
        Assert.Equal(edit.Text, Text(info, offset));
    }

    [Theory]
    [InlineData("CDlgDevInfo", "2", true)]
    [InlineData("CDevManageWifi", "2", true)]
    [InlineData("CDevModifyPasswd", "2", true)]
    [InlineData("CDlgEmailSetting", "2", true)]
    [InlineData("CDlgDevSchRec", "2", true)]
    [InlineData("CDlgUpdatingFW", "1", false)]
    [InlineData("CDlgUpdatingFW", "2", false)]
    public void DialogsCloseAsTheirCodeSays(string cls, string button, bool closes)
    {
        int dlg = Mfc.Open(cls);
        Do("click", cls + "/" + button);
        Assert.Equal(closes, Win32.Get(Hwnd(dlg)) == null);
    }

    [Fact]
    public void EventListPtzAndPanTilt()
    {
        int list = Mfc.Open("CDlgListEvent");
        var view = Win32.Get(*(int*)(list + 148));
        foreach (var (mode, style) in new[] { (1, 1u), (2, 0u) })
        {
            *(int*)(list + 788) = mode;
            // The mode at offset 788 picks the view style: mode 1 gives low style bits 1 and mode
            // 2 gives 0.
            Module1.UpdateListEventView((CDlgListEvent*)list);
            Assert.Equal(style, view.Style & 3);
        }
        foreach (var id in new[] { "1208", "1210" })
            for (int i = 0; i < 3; i++) Do("send", "CDlgListEvent/" + id, "323", "0", "item" + i);
        // After item 2 is selected in list 1210 and list 1208 is clicked, the list kept at offset
        // 652 shows selection 0; the reverse order resets the one at 568.
        Do("send", "CDlgListEvent/1210", "334", "2");
        Do("click", "CDlgListEvent/1208");
        Assert.Equal(0, Win32.Get(*(int*)(list + 652)).Sel);
        Do("send", "CDlgListEvent/1208", "334", "2");
        Do("click", "CDlgListEvent/1210");
        Assert.Equal(0, Win32.Get(*(int*)(list + 568)).Sel);

        int ptz = Mfc.Open("CDlgPTZ");
        // Opening starts a timer on the dialog whose id is kept at offset 140.
        int timer = *(int*)(ptz + 140);
        Assert.Contains(Win32.Timers, t => t.hwnd == Hwnd(ptz) && t.id == timer);
        // Key 27 is delivered and pumped, yet the dialog stays open.
        Do("key", "CDlgPTZ", "27");
        Host.Pump();
        Assert.NotNull(Win32.Get(Hwnd(ptz)));
        *(int*)(ptz + 176) = 1;
        // Message 514 clears the flag at 176, and message 16 kills the dialog's timer.
        Do("send", "CDlgPTZ", "514");
        Assert.Equal(0, *(int*)(ptz + 176));
        Do("send", "CDlgPTZ", "16");
        Assert.Contains($"KillTimer CDlgPTZ {timer}", Host.Lines);

        int pan = Mfc.Open("CDialogPanTilt");
        var w = Win32.Get(Hwnd(pan));
        Assert.Equal(0x80u, w.ExStyle);
        // Message 272 turns extended style 0x40001 into 0x81: 0x40000 is dropped, 0x80 added and
        // bit 1 kept.
        w.ExStyle = 0x40001;
        Do("send", "CDialogPanTilt", "272");
        Assert.Equal(0x81u, w.ExStyle);
        // Message 20 is answered with 1.
        Assert.Equal(1, Host.Send(w.Handle, 20, 0, 0));
    }

    [Fact]
    public void PanTiltTakesTemplate2025AndItsOwnParentWhenPlus116IsZero()
    {
        int owner = Mfc.Open("CDlgDevSchRec");
        var pan = (CDialogPanTilt*)Module1.@new(124);
        Mfc.SetClass(pan, Module1.GetDialogPanTiltClass());
        *(int*)((byte*)pan + 116) = 1;
        // A nonzero field at 116 makes creation return 0; with it zero, creation succeeds and uses
        // the window of the dialog stored at 120 as parent.
        Assert.Equal(0, Module1.CreatePanTiltDialog(pan, (char*)999, null));
        *(int*)((byte*)pan + 116) = 0;
        *(int*)((byte*)pan + 120) = owner;
        Assert.Equal(1, Module1.CreatePanTiltDialog(pan, (char*)999, null));
        Assert.Equal(Hwnd(owner), Win32.Get(Hwnd((int)pan)).Parent);
    }
}
