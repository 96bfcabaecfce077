// The main frame, the document, the live view and its video window manager with the video windows:
// descriptors, message maps, layouts, painting and hit testing, the IO callback and the worker.
using System.Runtime.InteropServices;
using System.Threading;

internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetMainFrameClass()
        => Mfc.NewClass("CMainFrame", 22432, &GetMainFrameRuntimeClass, map: (delegate*<CMainFrame*, AFX_MSGMAP*>)&GetMainFrameMessageMap,
            create: (delegate*<CMainFrame*, char*, CWnd*, int>)&CreateMainFrameWindow, construct: (delegate*<CMainFrame*, CMainFrame*>)&ConstructMainFrame);

    internal static CRuntimeClass* GetLiveViewClass()
        => Mfc.NewClass("CP2PCamLiveForPCView", 2396, &GetLiveViewRuntimeClass, map: (delegate*<CP2PCamLiveForPCView*, AFX_MSGMAP*>)&GetLiveViewMessageMap,
            precreate: (delegate*<CP2PCamLiveForPCView*, tagCREATESTRUCTW*, int>)&PreCreateLiveView, draw: (delegate*<CP2PCamLiveForPCView*, CDC*, void>)&DrawLiveView,
            create: (delegate*<CP2PCamLiveForPCView*, char*, CWnd*, int>)&CreateLiveViewWindow, construct: (delegate*<CP2PCamLiveForPCView*, CP2PCamLiveForPCView*>)&ConstructLiveView);

    internal static CRuntimeClass* GetLiveDocClass() => Mfc.NewClass("CP2PCamLiveForPCDoc", 80, &GetDocRuntimeClass);
    internal static CRuntimeClass* GetVideoWndClass() => Mfc.NewClass("CVideoWnd", 2424, &GetVideoWndRuntimeClass);

    private static AFX_MSGMAP* mainFrameMap, liveViewMap;

    internal static AFX_MSGMAP* GetMainFrameThisMessageMap() => mainFrameMap != null ? mainFrameMap : mainFrameMap = Mfc.Map(null,
        new Entry(36, AfxSig.v_MMI, (delegate*<CMainFrame*, tagMINMAXINFO*, void>)&SetMainFrameMinMaxInfo));

    internal static AFX_MSGMAP* GetLiveViewThisMessageMap() => liveViewMap != null ? liveViewMap : liveViewMap = Mfc.Map(null,
        new Entry(20, AfxSig.b_D, (delegate*<CP2PCamLiveForPCView*, CDC*, int>)&EraseLiveViewBackground),
        new Entry(513, AfxSig.v_u_pt, (delegate*<CP2PCamLiveForPCView*, uint, CPoint, void>)&HandleLiveViewClick),
        new Entry(275, AfxSig.v_u, (delegate*<CP2PCamLiveForPCView*, uint, void>)&OnLiveViewTimer),
        new Entry(2, AfxSig.v_v, (delegate*<CP2PCamLiveForPCView*, void>)&OnLiveViewDestroy));

    /// <summary>+22408 the full-screen handler's saved rect (empty), +22424/+22428 the minimum tracking size.</summary>
    internal static CMainFrame* ConstructMainFrame(CMainFrame* frame)
    {
        Mfc.SetClass(frame, GetMainFrameClass());
        *(int*)((byte*)frame + 22424) = 320;
        *(int*)((byte*)frame + 22428) = 240;
        return frame;
    }

    internal static int CreateMainFrameWindow(CMainFrame* frame, char* template, CWnd* parent)
        => CreateWindowObject(frame, 0, 0, 0x10CF0000, 0, 0, 1024, 768) != 0 ? 1 : 0;

    /// <summary>The view's manager at +96: +8 mode, +56 full-screen window number (-1 none),
    /// +60 the 16 video windows, +128 worker, +132 worker running, +136 window handed to the worker
    /// (-1 none), +140 window of the current IO, +144 callback gate, +148 device object. The view
    /// keeps its document at +84 and its one-shot timer at +2384.</summary>
    internal static CP2PCamLiveForPCView* ConstructLiveView(CP2PCamLiveForPCView* view)
    {
        Mfc.SetClass(view, GetLiveViewClass());
        byte* m = (byte*)view + 96;
        *(int*)(m + 8) = (int)CVideoWndMgr.ENUM_MODE.MODE_4x4;
        *(short*)(m + 56) = -1;
        *(int*)(m + 136) = -1;
        return g_P2PCamLiveForPCView = view;
    }

    /// <summary>The view window in its frame, then the manager's video windows, IO callback and worker.</summary>
    internal static int CreateLiveViewWindow(CP2PCamLiveForPCView* view, char* template, CWnd* parent)
    {
        if (CreateWindowObject(view, parent->m_hWnd, 0, 0x50000000, 0, 0, 720, 576) == 0) return 0;
        var m = (CVideoWndMgr*)((byte*)view + 96);
        for (int i = 0; i < 16; i++)
        {
            var v = (CVideoWnd*)Mfc.SetClass(@new(2424), GetVideoWndClass());
            CreateRectRegion((CRgn*)((byte*)v + 2360), 0, 0, 0, 0);
            CreateRectRegion((CRgn*)((byte*)v + 2376), 0, 0, 0, 0);
            CreateWindowObject(v, *(int*)((byte*)view + 32), i + 1, 0x40000000, 0, 0, 0, 0);
            *(int*)((byte*)m + 60 + i * 4) = (int)v;
        }
        int device = *(int*)((byte*)m + 148) = apiCreateObj(0, 0, 0, 0);
        apiSetCallbacks(device, null, null, &OnVideoIoCallback, m, 0);
        *(int*)((byte*)m + 132) = 1;
        int at = (int)m;
        var worker = new Thread(() => VideoWndMgrThreadProc((void*)at)) { IsBackground = true };
        *(int*)((byte*)m + 128) = (int)GCHandle.ToIntPtr(GCHandle.Alloc(worker));
        worker.Start();
        SetVideoLayoutMode(m, (CVideoWndMgr.ENUM_MODE)(*(int*)((byte*)m + 8)));
        return 1;
    }

    /// <summary>The view's end: callbacks are gated and unregistered, then the worker stops.</summary>
    internal static void OnLiveViewDestroy(CP2PCamLiveForPCView* view)
    {
        byte* m = (byte*)view + 96;
        *(int*)(m + 144) = 1;
        apiSetCallbacks(*(int*)(m + 148), null, null, null, null, 0);
        lock (videoIo)
        {
            *(int*)(m + 132) = 0;
            Monitor.PulseAll(videoIo);
        }
        var worker = GCHandle.FromIntPtr((System.IntPtr)(*(int*)(m + 128)));
        ((Thread)worker.Target).Join();
        worker.Free();
        OnWndDestroy((CWnd*)view);
    }

    private static CVideoWnd* VideoWndAt(CVideoWndMgr* manager, int i) => (CVideoWnd*)*(int*)((byte*)manager + 60 + i * 4);

    internal static void SetVideoLayoutMode(CVideoWndMgr* manager, CVideoWndMgr.ENUM_MODE mode)
    {
        *(int*)((byte*)manager + 8) = (int)mode;
        switch (mode)
        {
            case CVideoWndMgr.ENUM_MODE.MODE_1x1: LayoutMode1x1(manager); break;
            case CVideoWndMgr.ENUM_MODE.MODE_4x4: LayoutMode4x4(manager); break;
            case CVideoWndMgr.ENUM_MODE.MODE_6x6: LayoutMode6x6(manager); break;
            case CVideoWndMgr.ENUM_MODE.MODE_9x9: LayoutMode9x9(manager); break;
            case CVideoWndMgr.ENUM_MODE.MODE_16x16: LayoutMode16x16(manager); break;
        }
    }

    internal static void LayoutMode1x1(CVideoWndMgr* manager) => LayVideoWnds(manager, 1, 1);
    internal static void LayoutMode4x4(CVideoWndMgr* manager) => LayVideoWnds(manager, 4, 2);
    internal static void LayoutMode6x6(CVideoWndMgr* manager) => LayVideoWnds(manager, 6, 3);
    internal static void LayoutMode9x9(CVideoWndMgr* manager) => LayVideoWnds(manager, 9, 3);
    internal static void LayoutMode16x16(CVideoWndMgr* manager) => LayVideoWnds(manager, 16, 4);

    /// <summary>Lays the first count windows out on a cols x cols grid of the view's client area
    /// (six windows: window 0 takes 2x2 cells, 1-2 the right column, 3-5 the bottom row), or the
    /// full-screen window alone over all of it; hides the others, repaints, and arms the view's
    /// one-shot refresh timer.</summary>
    private static void LayVideoWnds(CVideoWndMgr* manager, int count, int cols)
    {
        var view = (byte*)manager - 96;
        int hwnd = *(int*)(view + 32), full = *(short*)((byte*)manager + 56);
        tagRECT r;
        GetWindowRect(hwnd, &r);
        int w = r.right - r.left, h = r.bottom - r.top;
        bool alone = full >= 0 && full < count;
        for (int i = 0; i < 16; i++)
        {
            var v = (byte*)VideoWndAt(manager, i);
            if (v == null) continue;
            int child = *(int*)(v + 32), x = i % cols, y = i / cols, span = 1;
            if (alone ? i != full : i >= count)
            {
                *(int*)(v + 8) = 0;
                if ((GetWindowLongW(child, -16) & 0x10000000) != 0) ShowWindowByHandle((uint)child, 0);
                continue;
            }
            if (alone)
            {
                x = 0;
                y = 0;
                span = cols;
            }
            else if (count == 6)
            {
                x = i == 0 ? 0 : i < 3 ? 2 : i - 3;
                y = i == 0 ? 0 : i < 3 ? i - 1 : 2;
                span = i == 0 ? 2 : 1;
            }
            var cell = (CRect*)(v + 2408);
            SetRect((tagRECT*)cell, x * w / cols, y * h / cols, (x + span) * w / cols, (y + span) * h / cols);
            CRect video = *cell;
            UpdateVideoWndClipRegion((CVideoWnd*)v, &video);
            *(int*)(v + 8) = 1;
            SetWindowPos(child, 0, cell->left, cell->top, cell->right - cell->left, cell->bottom - cell->top, 0x44);
        }
        InvalidateRect(hwnd, null, 1);
        *(int*)(view + 2384) = (int)SetTimer(hwnd, 1, 1000, 0);
    }

    /// <summary>Fills the border around each shown window's video with the black brush.</summary>
    internal static void DrawVideoWnds(CVideoWndMgr* manager, CDC* dc)
    {
        if (videoBrush->m_hObject == 0) AttachSolidBrush(videoBrush, 0);
        if (videoPen->m_hObject == 0) AttachPen(videoPen, 0, 1, 0x808080);
        SelectObject((HDC__*)dc->m_hDC, (void*)videoPen->m_hObject);
        for (int i = 0; i < 16; i++)
        {
            CVideoWnd* v = VideoWndAt(manager, i);
            if (v != null && *(int*)((byte*)v + 8) != 0)
                FillRegionWithBrush(dc, (CRgn*)((byte*)v + 2376), videoBrush);
        }
    }

    /// <summary>The number of the shown window under the point (view client coordinates), or -1.</summary>
    internal static int HitTestVideoWnd(CVideoWndMgr* manager, CPoint point)
    {
        for (int i = 0; i < 16; i++)
        {
            var v = VideoWndAt(manager, i);
            tagRECT r;
            if (v == null || *(int*)((byte*)v + 8) == 0) continue;
            GetVideoWndRect(v, &r);
            if (point.x >= r.left && point.x < r.right && point.y >= r.top && point.y < r.bottom) return i;
        }
        return -1;
    }

    /// <summary>The one-shot timer's end: each shown video window is redrawn.</summary>
    internal static void HandleLiveViewTimeout(CP2PCamLiveForPCView* view)
    {
        for (int i = 0; i < 16; i++)
        {
            CVideoWnd* v = VideoWndAt((CVideoWndMgr*)((byte*)view + 96), i);
            if (v != null) RefreshVideoWnd(v);
        }
    }

    /// <summary>Invalidates the window's cell in the view that paints it.</summary>
    internal static void RedrawVideoWnd(CVideoWnd* wnd, int erase)
        => InvalidateRect(GetParent(*(int*)((byte*)wnd + 32)), (tagRECT*)((byte*)wnd + 2408), erase);

    private static readonly object videoIo = new object();

    /// <summary>The worker: redraws each window the IO callback hands it, until it is stopped.</summary>
    internal static void RunVideoWndMgrThread(CVideoWndMgr* manager)
    {
        byte* m = (byte*)manager;
        lock (videoIo)
            while (*(int*)(m + 132) != 0)
            {
                int n = *(int*)(m + 136);
                if (n >= 0)
                {
                    RefreshVideoWnd(VideoWndAt(manager, n));
                    *(int*)(m + 136) = -1;
                    Monitor.PulseAll(videoIo);
                }
                Monitor.Wait(videoIo);
            }
    }

    /// <summary>The tag names the video window the IO is for.</summary>
    internal static void SetVideoIoTag(CVideoWndMgr* manager, int tag) => *(int*)((byte*)manager + 140) = tag;

    /// <summary>Hands the IO's window to the worker and waits until the worker has redrawn it.</summary>
    internal static void HandleVideoIo(CVideoWndMgr* manager, int ioType, sbyte* data, int size, void* obj, uint tag)
    {
        byte* m = (byte*)manager;
        int n = *(int*)(m + 140);
        if ((uint)n >= 16 || VideoWndAt(manager, n) == null) return;
        lock (videoIo)
        {
            *(int*)(m + 136) = n;
            Monitor.PulseAll(videoIo);
            while (*(int*)(m + 136) >= 0 && *(int*)(m + 132) != 0) Monitor.Wait(videoIo);
        }
    }
}
