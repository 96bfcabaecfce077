// Stand-in for CWnd::CreateEx: the class's PreCreateWindow may change the CREATESTRUCT, then the
// window is made, attached to its object and sent what Windows sends a new window
// (WM_GETMINMAXINFO for a top-level one, then WM_CREATE: -1 destroys it and the create fails).
internal unsafe partial class Module1
{
    internal static int CreateWindowObject(void* obj, int parent, int id, uint style, int x, int y, int cx, int cy)
    {
        int* cs = (int*)Arena.Alloc(48);
        cs[3] = parent; cs[4] = cy; cs[5] = cx; cs[6] = y; cs[7] = x; cs[8] = (int)style;
        var d = Mfc.Desc((int)obj);
        int h = 0;
        if (d == null || d->PreCreateWindow == null || ((delegate*<void*, tagCREATESTRUCTW*, int>)d->PreCreateWindow)(obj, (tagCREATESTRUCTW*)cs) != 0)
        {
            h = Win32.CreateWindow("window", parent, id, (uint)cs[8], cs[7], cs[6], cs[5], cs[4]);
            Mfc.Attach(h, (int)obj);
            if (parent == 0)
            {
                void* mmi = Arena.Alloc(40);
                Host.Send(h, 36, 0, (int)mmi);
                Arena.Free(mmi);
            }
            if (Host.Send(h, 1, 0, (int)cs) == -1)
            {
                DestroyWindow(h);
                h = 0;
            }
        }
        Arena.Free(cs);
        return h;
    }
}
