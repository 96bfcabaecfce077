// Stand-in for the rest of USER menus the owner-drawn menu needs (LoadMenu from a RT_MENU template,
// GetMenuItemCount, GetMenuItemInfo), DrawText, GetVersionEx (settable, XP by default) and
// uxtheme's IsThemeActive (settable, on by default).
internal unsafe partial class Module1
{
    internal static (int major, int minor, int platform) WindowsVersion = (5, 1, 2);
    internal static int ThemeActive = 1;

    internal static int IsThemeActive() => ThemeActive;

    /// <summary>OSVERSIONINFOW: +4 major, +8 minor, +16 platform id.</summary>
    internal static int GetVersionExW(int* info)
    {
        (info[1], info[2], info[4]) = WindowsVersion;
        return 1;
    }

    /// <summary>The template: a 4-byte header, then items (WORD flags, WORD id unless MF_POPUP 0x10,
    /// text); MF_POPUP opens a level, MF_END 0x80 ends one.</summary>
    internal static int LoadMenuW(HINSTANCE__* module, ushort id)
    {
        var res = FindResourceW(module, id, 4);
        if (res == null) return 0;
        ushort* p = (ushort*)Resources.Load((int)res) + 2;
        int h = MenuLevel(ref p);
        Host.Print($"LoadMenu {id} -> {h}");
        return h;
    }

    private static int MenuLevel(ref ushort* p)
    {
        int h = Menus.Create();
        for (uint f = 0; (f & 0x80) == 0;)
        {
            f = *p++;
            var item = new MenuItem { Flags = f & ~0x80u, Id = (f & 0x10) != 0 ? 0u : *p++, Text = new string((char*)p) };
            p += item.Text.Length + 1;
            if ((f & 0x10) != 0) item.Sub = MenuLevel(ref p);
            Menus.Table[h].Add(item);
        }
        return h;
    }

    internal static int GetMenuItemCount(int menu) => Menus.Table.TryGetValue(menu, out var items) ? items.Count : -1;

    /// <summary>By position: fType, fState, wID, hSubMenu, dwItemData, and the text into dwTypeData
    /// (+36) up to cch (+40) when given.</summary>
    internal static int GetMenuItemInfoW(int menu, uint position, int byPosition, int* info)
    {
        if (!Menus.Table.TryGetValue(menu, out var items) || position >= items.Count) return 0;
        var i = items[(int)position];
        (info[2], info[3], info[4], info[5], info[8]) = ((int)i.Flags & 0xF04, (int)i.Flags & 0x100B, (int)i.Id, i.Sub, i.Data);
        if (info[9] == 0) return 1;
        string t = i.Text.Substring(0, System.Math.Min(i.Text.Length, info[10] - 1)) + "\0";
        for (int c = 0; c < t.Length; c++) ((char*)info[9])[c] = t[c];
        info[10] = t.Length - 1;
        return 1;
    }

    internal static int DrawTextW(int hdc, char* text, int count, tagRECT* r, uint format)
    {
        Host.Print($"DrawText \"{Arena.Read(text)}\" {r->left},{r->top},{r->right},{r->bottom} colour 0x{Win32.GdiGet(hdc)?.TextColor:X6}");
        return r->bottom - r->top;
    }
}
