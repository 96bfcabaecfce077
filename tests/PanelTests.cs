using System.Linq;
using Xunit;

public unsafe class PanelTests
{
    private static byte* Panel() => (byte*)Win32.Get(Host.Find("CCtrlPanel1")).Object;

    [Fact]
    public void TabShowsOnePanelAndThePanelCommandResetsTheLocalOne()
    {
        Module1.eaf(Module1.devInfos);
        Program.Start();
        byte* panel = Panel();
        Wnd local = Win32.Get(*(int*)(panel + 21472)), internet = Win32.Get(*(int*)(panel + 21476));
        Host.Command(new[] { "click", "CCtrlPanel1/32116" });
        Assert.Equal((1, false, true), (*(int*)(panel + 21480), local.Visible, internet.Visible));
        Host.Command(new[] { "click", "CCtrlPanel1/32116" });
        Assert.Equal((0, true, false), (*(int*)(panel + 21480), local.Visible, internet.Visible));
        foreach (int kind in new[] { 2, -1 })
        {
            Module1.ApplyPanelMode((CCtrlPanel1*)panel, kind);
            Assert.Equal((true, false), (local.Visible, internet.Visible));
        }
        int n = Host.Lines.Count;
        Host.Command(new[] { "click", "CCtrlPanel1/1275" });
        Assert.Equal(new[] { "1025 -> CPanelLocalDev 0 0", "4105 -> CPanelLocalDev/156 0 0", "SetTimer CPanelLocalDev 1234 1000ms" },
            Host.Lines.Skip(n + 3));
        *(int*)(panel + 21472) = 0;
        n = Host.Lines.Count;
        Host.Command(new[] { "click", "CCtrlPanel1/1275" });
        Assert.Equal(n + 3, Host.Lines.Count);
        n = Host.Lines.Count;
        foreach (var key in new[] { "13", "27" })
        {
            Host.Command(new[] { "key", "CCtrlPanel1/202", key });
            Host.Pump();
        }
        Assert.NotNull(Win32.Get(Host.Find("CCtrlPanel1")));
        Assert.DoesNotContain(Host.Lines.Skip(n), l => l.StartsWith("WM_COMMAND"));
    }

    private static void AddDevice(string name, int internet)
    {
        var info = (byte*)Module1.@new(1780);
        char* text = Arena.Text(name);
        Module1.SetDevInfoFields((CDevInfo*)info, text, text, text, text, text, text, text);
        *(int*)(info + 1776) = internet;
        Module1.AppendPointer(Module1.devInfos, info);
    }

    [Fact]
    public void DevicePanelsListTheirDevicesAndFollowTheStore()
    {
        Module1.eaf(Module1.devInfos);
        AddDevice("cam1", 0);
        AddDevice("cam2", 1);
        AddDevice("cam3", 0);
        Program.Start();
        Wnd local = Win32.Get(*(int*)(Panel() + 21472)), internet = Win32.Get(*(int*)(Panel() + 21476));
        var localList = Win32.Children(local.Handle).Single();
        Assert.Equal(new[] { "cam1", "cam3" }, localList.Items);
        Assert.Equal(new[] { "cam2" }, Win32.Children(internet.Handle).Single().Items);
        Assert.Equal(0x21, localList.Longs[4150]);
        AddDevice("cam4", 0);
        Host.Tick(1000);
        Assert.Equal(new[] { "cam1", "cam3", "cam4" }, localList.Items);
        Host.Send(local.Handle, 273, 1, 0);
        Host.Send(local.Handle, 273, 2, 0);
        Assert.NotNull(Win32.Get(local.Handle));
        Assert.Empty(localList.Items);
    }
}
