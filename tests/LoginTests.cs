/*
 * Tests the flash, login and settings dialogs by opening them with Mfc.Open, driving them with
 * Host commands or direct messages, and reading their objects at fixed offsets. Do sends one text
 * command and then pumps the queue, so posted results land before the asserts. The login test
 * depends on order: a settings dialog has to store the password before a login dialog can accept
 * it.
 */
using System.Linq;
using Xunit;

public unsafe class LoginTests
{
    private static void Do(string command) { Host.Command(command.Split(' ')); Host.Pump(); }

    /// <summary>
    /// Returns the window handle stored at offset 32 of the object that Mfc.Open creates.
    /// </summary>
    private static int Open(CRuntimeClass* c) => *(int*)(Mfc.Open(Arena.Read(c->m_lpszClassName)) + 32);

    [Fact]
    public void FlashCountsDownOnTimer100AndClosesOnTheThirdTick()
    {
        int h = Open(Module1.GetFlashClass());
        int obj = Win32.Get(h).Object;
        // The count starts at 3. Two 1000 ms ticks leave 1 with the dialog still open, and the
        // third tick closes it with result 2.
        Assert.Equal(3, *(int*)(obj + 124));
        Do("tick 1000"); Do("tick 1000");
        Assert.Equal(1, *(int*)(obj + 124));
        Assert.NotNull(Win32.Get(h));
        Do("tick 1000");
        Assert.Null(Win32.Get(h));
        Assert.Contains("EndDialog CDlgFlash 2", Host.Lines);
    }

    [Fact]
    public void FlashFlagClosesBeforeZeroAndOtherTimersDontCount()
    {
        int h = Open(Module1.GetFlashClass());
        int obj = Win32.Get(h).Object;
        *(byte*)(obj + 164) = 1;
        // 275 is WM_TIMER, and timer id 7 is not the counting timer, so nothing changes. With the
        // byte at 164 set, the next id 100 tick closes the dialog although the count only drops to
        // 2.
        Module1.SendMessageW(h, 275, 7, 0);
        Host.Pump();
        Assert.Equal(3, *(int*)(obj + 124));
        Assert.NotNull(Win32.Get(h));
        Module1.SendMessageW(h, 275, 100, 0);
        Host.Pump();
        Assert.Equal(2, *(int*)(obj + 124));
        Assert.Null(Win32.Get(h));
    }

    [Theory]
    [InlineData("CDlgFlash", 27, true)]
    [InlineData("CDlgFlash", 13, true)]
    [InlineData("CDlgFlash", 65, false)]
    [InlineData("CDlgSysLogin", 27, true)]
    [InlineData("CDlgSysLogin", 65, false)]
    public void EscAndEnterAreSwallowed(string cls, int key, bool swallowed)
    {
        int h = Open(cls == "CDlgFlash" ? Module1.GetFlashClass() : Module1.GetSysLoginClass());
        int from = Host.Lines.Count;
        Module1.PostMessageW(h, 256, (uint)key, 0);
        Host.Pump();
        Assert.NotNull(Win32.Get(h));
        // A key that is passed on leaves a WM_KEYDOWN trace line, and a swallowed key leaves none.
        Assert.Equal(!swallowed, Host.Lines.Skip(from).Contains($"WM_KEYDOWN -> {cls} {key} 0"));
    }

    [Fact]
    public void LoginTakesOnlyTheSettingsPasswordAndEmptyNever()
    {
        int s = Open(Module1.GetSysSettingsClass());
        int obj = Win32.Get(s).Object;
        // Pairs each control id with the object offset that backs it, for example 1188 at obj+120.
        int[] ids = { 1188, 1146, 1149, 1123, 1131, 1261, 1189, 1201, 1273, 1276 }, at = { 120, 204, 288, 708, 792, 876, 372, 456, 540, 624 };
        for (int i = 0; i < ids.Length; i++)
            Assert.Equal(obj + at[i], Win32.Get(Host.Find("CDlgSysSettings/" + ids[i])).Object);
        Do("key CDlgSysSettings 13");
        Assert.Null(Win32.Get(s));
        int h = Open(Module1.GetSysLoginClass());
        Do("key CDlgSysLogin 13");
        Assert.NotNull(Win32.Get(h));
        Assert.NotEqual(0, Host.Find("CDlgSysLoginPW"));

        Open(Module1.GetSysSettingsClass());
        // 12 is WM_SETTEXT. Enter in the settings field then stores this text as the password.
        Do("send CDlgSysSettings/1000 12 0 open sesame");
        Do("key CDlgSysSettings/1000 13");
        h = Open(Module1.GetSysLoginClass());
        Do("send CDlgSysLogin/1000 12 0 open");
        // Neither the prefix "open" nor command 1 closes the login. Only the exact stored text
        // does, and it closes with result 1.
        Do("key CDlgSysLogin/1000 13");
        Do("send CDlgSysLogin 273 1");
        Assert.NotNull(Win32.Get(h));
        Do("send CDlgSysLogin/1000 12 0 open sesame");
        Do("key CDlgSysLogin/1000 13");
        Assert.Null(Win32.Get(h));
        Assert.Contains("EndDialog CDlgSysLogin 1", Host.Lines);
    }

    [Theory]
    [InlineData(0, 1033)]
    [InlineData(1, 1028)]
    [InlineData(2, 2052)]
    [InlineData(3, 1041)]
    [InlineData(4, 1033)]
    public void ApplyLanguageSetsUiLanguageAndLocale(int id, int lang)
    {
        Module1.SetThreadUILanguage(0);
        Module1.SetThreadLocale(0);
        Module1.ApplyLanguage((CSysSettings*)Module1.@new(40), id);
        Assert.Equal((lang, (uint)lang), (Module1.ThreadUILanguage, Module1.ThreadLocale));
    }

    [Theory]
    [InlineData(0b1010, 1, 1)]
    [InlineData(0b0010, 1, 0)]
    [InlineData(0b1000, 0, 1)]
    [InlineData(0b0101, 0, 0)]
    public void SettingsFlagsReadBitsOneAndThree(int flags, int one, int three)
    {
        var settings = (CSysSettings*)Module1.@new(40);
        *(int*)((byte*)settings + 36) = flags;
        // Bits 1 and 3 of the word at byte 36 are read separately, so 0b1010 gives (1,1) and
        // 0b0101 gives (0,0).
        Assert.Equal((one, three), (Module1.IsSysSettingsFlagOne(settings), Module1.IsSysSettingsFlagThree(settings)));
    }
}
