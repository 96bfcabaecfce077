/*
 * Runs Program.Start and checks the windows it creates, the frame's size limits, shutdown at end
 * of input, and the order of exit handlers. ran is shared static state that First and Second
 * append to.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public unsafe class StartTests
{
    private static readonly List<string> ran = new List<string>();
    private static void First() => ran.Add("first");
    private static void Second() => ran.Add("second");

    [Fact]
    public void StartShowsTheWindowsAndEndOfInputClosesTheFrame()
    {
        Program.Start();
        int frame = Host.MainFrame, n = Host.Lines.Count;
        Host.Command(new[] { "windows" });
        var tree = Host.Lines.Skip(n).ToList();
        Assert.Contains("frame [window] 0,0,1024,768 visible style 0x10CF0000 ex 0x0", tree);
        Assert.Contains("    CP2PCamLiveForPCView/4 [window] 360,288,720,576 visible style 0x50000000 ex 0x0", tree);
        Assert.Contains("    CP2PCamLiveForPCView/5 [window] 0,0,0,0 hidden style 0x40000000 ex 0x0", tree);
        Assert.Contains(tree, l => l.StartsWith("    CPanelLocalDev [dialog]") && l.Contains(" visible"));
        Assert.Contains(tree, l => l.StartsWith("    CPanelInternetDev [dialog]") && l.Contains(" hidden"));
        var mmi = (int*)Module1.@new(40);
        Host.Send(frame, 36, 0, (int)mmi);
        // 36 is WM_GETMINMAXINFO. The frame sets a minimum tracking size of 320x240 and a maximum
        // of 400x718.
        Assert.Equal(new[] { 320, 240, 400, 718 }, new[] { mmi[6], mmi[7], mmi[8], mmi[9] });
        var view = (byte*)Module1.g_P2PCamLiveForPCView;
        Assert.Equal(Mfc.Classes["CP2PCamLiveForPCDoc"], **(int**)(view + 84));
        // An empty reader ends Host.Run, which destroys the frame and clears the view's stream
        // fields.
        Host.Run(new StringReader(""));
        Assert.Null(Win32.Get(frame));
        Assert.Equal(0, *(int*)(view + 96 + 132));
        Assert.True(P2P.Get(*(int*)(view + 96 + 148)).Io == null);
    }

    [Fact]
    public void ExitHandlersRunOnceNewestFirstOnlyAfterTheFlag()
    {
        Module1.ResetExitGuard();
        Program.Start();
        Module1.UpdateWindow(*(int*)((byte*)Module1.g_P2PCamLiveForPCView + 32));
        Assert.NotEqual(0, Module1.videoBrush->m_hObject);
        Module1.AppendPointer(Module1.devInfos, Module1.@new(1780));
        Module1._atexit_m(&First);
        // Forty more registrations exceed the 32-entry starting size of the list.
        for (int i = 0; i < 40; i++) Module1._atexit_m(&Second);
        Module1.ResetAppExitFlag();
        // While appExitFlag is 0, no handler runs. Once the flag is set, all 41 run newest first,
        // and a repeated call runs none.
        Module1.OnProcessExit(null, null);
        Assert.Empty(ran);
        Module1.appExitFlag = 1;
        Module1.OnProcessExit(null, null);
        Module1.OnProcessExit(null, null);
        Assert.Equal(Enumerable.Repeat("second", 40).Append("first"), ran);
        Assert.Equal(0, Module1.videoBrush->m_hObject);
        Assert.Equal(0, *(int*)((byte*)Module1.devInfos + 8));
        Assert.True(Module1.onExitBegin == null);
    }
}
