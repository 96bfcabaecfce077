/*
 * Starts the application and checks the control panel's switch between the local and internet
 * device pages, plus the device lists read from devices.db. The page handles sit at panel offsets
 * 21472 and 21476, and the current mode sits at 21480. Store writes a fresh database before
 * Program.Start reads it.
 */
using System.IO;
using System.Linq;
using Xunit;

public unsafe class PanelTests
{
    private static byte* Panel() => (byte*)Win32.Get(Host.Find("CCtrlPanel1")).Object;

    [Fact]
    public void TabShowsOnePanelAndThePanelCommandResetsTheLocalOne()
    {
        Module1.DestroyPtrArray(Module1.devInfos);
        File.Delete("devices.db");
        Program.Start();
        Host.Pump();
        byte* panel = Panel();
        Wnd local = Win32.Get(*(int*)(panel + 21472)), internet = Win32.Get(*(int*)(panel + 21476));
        Assert.True(File.Exists("devices.db"));
        Assert.Equal(0, *(int*)((byte*)Module1.devInfos + 8));
        Host.Command(new[] { "click", "CCtrlPanel1/32116" });
        // Enter and Esc in a page control must not close the page. The first tab click then
        // selects mode 1, with only the internet page visible.
        foreach (var key in new[] { "13", "27" }) Host.Command(new[] { "key", "CPanelInternetDev/156", key });
        Host.Pump();
        Assert.Equal((1, false, true), (*(int*)(panel + 21480), local.Visible, internet.Visible));
        Host.Command(new[] { "click", "CCtrlPanel1/32116" });
        Assert.Equal((0, true, false), (*(int*)(panel + 21480), local.Visible, internet.Visible));
        foreach (int kind in new[] { 2, -1 })
        {
            // Kinds 2 and -1 both fall back to showing the local page.
            Module1.ApplyPanelMode((CCtrlPanel1*)panel, kind);
            Assert.Equal((true, false), (local.Visible, internet.Visible));
        }
        int n = Host.Lines.Count;
        Host.Command(new[] { "click", "CCtrlPanel1/1275" });
        Assert.Equal(new[] { "1025 -> CPanelLocalDev 0 0", "4105 -> CPanelLocalDev/156 0 0", "SetTimer CPanelLocalDev 1234 1000ms" },
            Host.Lines.Skip(n + 3));
        *(int*)(panel + 21472) = 0;
        // With the local page handle cleared, the refresh click adds only its three leading lines
        // and sends nothing to the page.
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

    /// <summary>A new devices.db holding the devices (name, kind) as the README's sqlite3 line adds them.</summary>
    private static void Store(params string[] nameKind)
    {
        File.Delete("devices.db");
        void* db = null, statement = null;
        Module1.sqlite3_open("devices.db", &db);
        // Starting at -2 runs the schema statement once before any insert. Each later pass binds
        // the next name and kind.
        for (int i = -2; i < nameKind.Length; i += 2)
        {
            Module1.sqlite3_prepare16_v2(db, i < 0 ? Module1.DeviceStoreSchema : "INSERT INTO devices (name, kind) VALUES (?, ?)", -1, &statement, null);
            for (int k = 0; i >= 0 && k < 2; k++) Module1.sqlite3_bind_text16(statement, k + 1, nameKind[i + k], -1, -1);
            Module1.sqlite3_step(statement);
            Module1.sqlite3_finalize(statement);
        }
        Module1.sqlite3_close(db);
    }

    [Fact]
    public void DevicePanelsListTheirDevicesAndFollowTheStore()
    {
        Module1.DestroyPtrArray(Module1.devInfos);
        Store("cam1", "0", "cam2", "1", "cam3", "0");
        Program.Start();
        File.Delete("devices.db");
        Wnd local = Win32.Get(*(int*)(Panel() + 21472)), internet = Win32.Get(*(int*)(Panel() + 21476));
        var localList = Win32.Children(local.Handle).Single();
        // Rows of kind 0 fill the local list and rows of kind 1 fill the internet list.
        Assert.Equal(new[] { "cam1", "cam3" }, localList.Items);
        Assert.Equal(new[] { "cam2" }, Win32.Children(internet.Handle).Single().Items);
        Assert.Equal(0x21, localList.Longs[4150]);
        Host.Send(local.Handle, 273, 1, 0);
        Host.Send(local.Handle, 273, 2, 0);
        Assert.NotNull(Win32.Get(local.Handle));
        // Commands 1 and 2 empty the list without closing the page, and the next 1000 ms tick
        // fills it again.
        Assert.Empty(localList.Items);
        Host.Tick(1000);
        Assert.Equal(new[] { "cam1", "cam3" }, localList.Items);
    }
}
