// Stand-in for the executable's resource section and for USER menus: resources are byte blocks
// in the arena keyed by module, type and id; menus are handles with their items.
using System.Collections.Generic;
using System.Linq;

internal static unsafe class Resources
{
    private static readonly Dictionary<int, (int module, int type, int id, int data)> table = new Dictionary<int, (int, int, int, int)>();

    /// <summary>Adds a resource to a module (1 is the program); returns its handle.</summary>
    internal static int Add(int module, int type, int id, byte[] data)
    {
        byte* p = (byte*)Arena.Alloc((uint)data.Length);
        for (int i = 0; i < data.Length; i++) p[i] = data[i];
        int key = Win32.NewHandle();
        table[key] = (module, type, id, (int)p);
        return key;
    }

    internal static int Find(int module, int id, int type)
        => table.FirstOrDefault(r => r.Value.module == (module == 0 ? 1 : module) && r.Value.type == type && r.Value.id == id).Key;

    internal static void* Load(int key) => table.TryGetValue(key, out var r) ? (void*)r.data : null;

    /// <summary>The module that holds the resource, else the program.</summary>
    internal static int ModuleOf(int id, int type)
        => table.Values.Where(r => r.type == type && r.id == id).Select(r => r.module).DefaultIfEmpty(1).First();
}

internal sealed class MenuItem
{
    internal uint Flags, Id;
    internal int Data, Sub;
    internal string Text = "";
}

internal static class Menus
{
    internal static readonly Dictionary<int, List<MenuItem>> Table = new Dictionary<int, List<MenuItem>>();

    internal static int Create()
    {
        int h = Win32.NewHandle();
        Table[h] = new List<MenuItem>();
        return h;
    }

    private static MenuItem Item(int menu, uint position, uint flags)
    {
        if (!Table.TryGetValue(menu, out var items)) return null;
        if ((flags & 0x400) != 0) return position < items.Count ? items[(int)position] : null;
        foreach (var i in items)
        {
            if (i.Id == position && (i.Flags & 0x10) == 0) return i;
            if (i.Sub != 0 && Item(i.Sub, position, flags) is MenuItem found) return found;
        }
        return null;
    }

    /// <summary>ModifyMenu: MF_BYPOSITION 0x400; MF_OWNERDRAW 0x100 keeps data as item data,
    /// MF_STRING keeps it as the item's text; MF_POPUP 0x10 takes id as the sub-menu.</summary>
    internal static unsafe int Modify(int menu, uint position, uint flags, uint id, int data)
    {
        var item = Item(menu, position, flags);
        if (item == null) return 0;
        item.Flags = flags & ~0x400u;
        if ((flags & 0x10) != 0) item.Sub = (int)id; else item.Id = id;
        item.Data = (flags & 0x100) != 0 ? data : 0;
        if ((flags & 0x900) == 0 && data != 0) item.Text = Arena.Read((char*)data);
        Host.Print($"ModifyMenu {menu} {position} flags 0x{flags:X} id {id}");
        return 1;
    }

    internal static int SubMenu(int menu, int position)
        => Table.TryGetValue(menu, out var items) && position >= 0 && position < items.Count ? items[position].Sub : 0;
}
