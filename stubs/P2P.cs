// Stand-in for the P2P camera SDK: device objects that keep their state and print each call, and
// deliver the user's `device status <code>` and `device frame <type> <timestamp> <bytes>` to the
// callbacks the program registered with them. No network, no real camera.
using System.Collections.Generic;
using System.Linq;

internal sealed unsafe class Device
{
    internal int Handle;
    internal uint Type, Tag;
    internal bool Video, Audio, Connected = true, Playback, AudioPlayback;
    internal delegate*<int, int, void*, uint, void*, void> Status;
    internal delegate*<sbyte*, int, void*, int, uint, void*, void> Frame;
    internal delegate*<int, sbyte*, int, void*, uint, void*, void> Io;
    internal void* Param;
}

internal static unsafe class P2P
{
    internal static readonly Dictionary<int, Device> Devices = new Dictionary<int, Device>();

    internal static Device Get(int handle) => Devices.TryGetValue(handle, out var d) ? d : null;

    /// <summary>`device status CODE` to every device with a status callback; `device frame TYPE
    /// TIMESTAMP BYTES` to the frame callback of each connected device with its video started and
    /// the IO callback of each connected one, with its frame info (type at +0, timestamp at +12)
    /// and a zero-filled payload.</summary>
    internal static void Deliver(string[] a)
    {
        foreach (var d in Devices.Values.ToList())
        {
            if (a[1] == "status" && d.Status != null) d.Status(0, int.Parse(a[2]), (void*)d.Handle, d.Tag, d.Param);
            if (a[1] != "frame") continue;
            int size = int.Parse(a[4]);
            var info = (byte*)Arena.Alloc(24);
            *(ushort*)info = ushort.Parse(a[2]);
            *(int*)(info + 12) = int.Parse(a[3]);
            var data = (sbyte*)Arena.Alloc((uint)size);
            if (d.Frame != null && d.Connected && d.Video) d.Frame(data, size, info, 24, d.Tag, d.Param);
            if (d.Io != null && d.Connected) d.Io(*(ushort*)info, data, size, (void*)d.Handle, d.Tag, d.Param);
            Arena.Free(data);
            Arena.Free(info);
        }
    }
}

internal unsafe partial class Module1
{
    internal static int apiCreateObj(uint type, int a, int b, int c)
    {
        var d = new Device { Handle = Win32.NewHandle(), Type = type };
        P2P.Devices[d.Handle] = d;
        Host.Print($"apiCreateObj {type} -> {d.Handle}");
        return d.Handle;
    }

    /// <summary>Registers the program's callbacks and their parameter with a device object.</summary>
    internal static unsafe int apiSetCallbacks(int obj, delegate*<int, int, void*, uint, void*, void> status,
        delegate*<sbyte*, int, void*, int, uint, void*, void> frame, delegate*<int, sbyte*, int, void*, uint, void*, void> io, void* param, uint tag)
    {
        var d = P2P.Get(obj);
        if (d == null) return -1;
        d.Status = status; d.Frame = frame; d.Io = io; d.Param = param; d.Tag = tag;
        Host.Print($"apiSetCallbacks {d.Handle}");
        return 0;
    }

    internal static unsafe int apiGetUID(void* obj) => (int)obj;
    internal static int apiStartVideo(int obj) => P2PSet(obj, "apiStartVideo", d => d.Video = true);
    internal static int apiStartAudio(int obj) => P2PSet(obj, "apiStartAudio", d => d.Audio = true);
    internal static int apiStopVideo(int obj) => P2PSet(obj, "apiStopVideo", d => d.Video = false);
    internal static int apiStopAudio(int obj) => P2PSet(obj, "apiStopAudio", d => d.Audio = false);
    internal static int apiDisconnect2(int obj) => P2PSet(obj, "apiDisconnect2", d => d.Connected = false);
    internal static int apiStopPlayback(uint obj) => P2PSet((int)obj, "apiStopPlayback", d => d.Playback = false);
    internal static int apiStopAudioPlayback(int obj) => P2PSet(obj, "apiStopAudioPlayback", d => d.AudioPlayback = false);

    private static int P2PSet(int obj, string call, System.Action<Device> change)
    {
        var d = P2P.Get(obj);
        Host.Print($"{call} {obj}{(d == null ? " (no device)" : "")}");
        if (d == null) return -1;
        change(d);
        return 0;
    }
}
