// CVideo: the owner window at +8, the rect at +104, frames received at +120, the last frame's
// size at +124, the frame size at +184/+188. Decoding and drawing are a renderer's work.
internal unsafe partial class Module1
{
    internal static CRuntimeClass* GetVideoClass() => Mfc.NewClass("CVideo", 192, &GetObjectRuntimeClass);

    internal static CVideo* ConstructVideo(CVideo* video) => (CVideo*)Mfc.SetClass(video, GetVideoClass());

    /// <summary>Creates the owner window as a visible child of the parent and places it.</summary>
    internal static void CreateVideoWindow(CVideo* video, int x, int y, int cx, int cy, CWnd* parent)
    {
        CWnd* owner = (CWnd*)@new(84u);
        *(int*)((byte*)video + 8) = (int)owner;
        CreateWindowObject(owner, parent == null ? 0 : parent->m_hWnd, 0, 0x50000000u, 0, 0, 0, 0);
        SetVideoWindowRect(video, x, y, cx, cy);
    }

    /// <summary>Hands one frame to the video and redraws its window.</summary>
    internal static void PushVideoFrame(int video, sbyte* data, int size, void* frameInfo, int frameInfoSize)
    {
        *(int*)(video + 120) += 1;
        *(int*)(video + 124) = size;
        CWnd* owner = (CWnd*)*(int*)(video + 8);
        if (owner != null)
            InvalidateRect(owner->m_hWnd, 0, 0);
    }
}
