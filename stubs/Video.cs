// Stand-in for CWnd::Create of a plain child window (the window a CVideo shows its frames in).
internal unsafe partial class Module1
{
    internal static int WndCreateChild(CWnd* wnd, uint style, CWnd* parent)
    {
        Mfc.Attach(Win32.CreateWindow("window", parent == null ? 0 : parent->m_hWnd, 0, style, 0, 0, 0, 0), (int)wnd);
        return 1;
    }
}
