// Module start-up and exit: the stages LoadNativeModule runs, the on-exit lists, the lock object,
// and the exit handlers with the global objects they destroy.
using System;
using System.Runtime.InteropServices;

/// <summary>The module failed to load (or to unload after a failed load: the cleanup error is kept
/// beside the load error).</summary>
internal sealed class ModuleLoadException : Exception
{
    internal readonly Exception Nested;
    internal ModuleLoadException(string message, Exception inner, Exception nested = null) : base(message, inner) { Nested = nested; }
}

internal unsafe partial class Module1
{
    /// <summary>The devices the panels list (CDevInfo*), destroyed by AtExitCleanup.</summary>
    internal static readonly CPtrArray* devInfos = (CPtrArray*)@new(20);
    /// <summary>The brush and pen of the video windows' borders, destroyed by the first and second exit handlers.</summary>
    internal static readonly CBrush* videoBrush = (CBrush*)@new(8);
    internal static readonly CPen* videoPen = (CPen*)@new(8);

    internal static void InitializeModule(Interop.LanguageSupport* support)
    {
        var slot = (NativeHandleSlot*)support;
        ReportInitFailure(support);
        SetHandleMessage(slot, "The C++ module failed to load during native initialization.\n");
        if (__native_startup_state == __enative_startup_state.__uninitialized)
        {
            __native_startup_state = __enative_startup_state.__initializing;
            __native_startup_state = __enative_startup_state.__initialized;
            nativeStarted = true;
        }
        if (NeedsProcessInitialization())
        {
            SetHandleMessage(slot, "The C++ module failed to load during process initialization.\n");
            processInitialized = _initatexit_m() != 0;
        }
        if (NeedsDomainInitialization())
        {
            SetHandleMessage(slot, "The C++ module failed to load during appdomain initialization.\n");
            domainInitialized = _initatexit_app_domain() != 0;
        }
        RegisterUnloadHandlers(support);
        appExitFlag = 1;
    }

    internal static void UninitializeModule() => RunExitCleanup(null);
    internal static void InitializeDefaultDomain() => runFlag = true;
    internal static bool NeedsDomainInitialization() => true;
    internal static bool NeedsProcessInitialization() => true;

    internal static void RegisterProcessExitHandler(EventHandler handler)
    {
        AppDomain.CurrentDomain.ProcessExit += handler;
        AppDomain.CurrentDomain.DomainUnload += handler;
    }

    internal static void ThrowModuleLoadException(string message, Exception inner) => throw new ModuleLoadException(message, inner);

    internal static void ReportUnloadFailure(Exception loadException, Exception cleanupException)
        => throw new ModuleLoadException("The C++ module failed to unload after it failed to load.\n", loadException, cleanupException);

    /// <summary>Appends to the encoded on-exit list; onExitListSize counts 4-byte units and
    /// doubles when the list is full.</summary>
    internal static int _atexit_m(delegate*<void> function)
    {
        if (onExitBegin == null) return -1;
        var begin = (void**)_decode_pointer(onExitBegin);
        var end = (void**)_decode_pointer(onExitEnd);
        if ((end - begin + 1) * sizeof(void*) > onExitListSize * 4)
        {
            var grown = (void**)Marshal.ReAllocHGlobal((IntPtr)begin, (IntPtr)(onExitListSize * 8)).ToPointer();
            end = grown + (end - begin);
            begin = grown;
            onExitListSize *= 2;
        }
        *end++ = _encode_pointer(function);
        onExitBegin = _encode_pointer(begin);
        onExitEnd = _encode_pointer(end);
        return 0;
    }

    internal static void _app_exit_callback() => RunExitList(ref onExitBegin, ref onExitEnd, ref onExitListSize);
    internal static void _exit_callback() => RunExitList(ref __onexitbegin_app_domain, ref __onexitend_app_domain, ref __exit_list_size_app_domain);

    /// <summary>Runs an on-exit list newest first, then frees it and drops its use of the lock.</summary>
    private static void RunExitList(ref void* begin, ref void* end, ref uint size)
    {
        if (begin == null) return;
        var first = (void**)_decode_pointer(begin);
        for (var p = (void**)_decode_pointer(end); --p >= first;)
            ((delegate*<void>)_decode_pointer(*p))();
        Marshal.FreeHGlobal((IntPtr)first);
        begin = end = null;
        size = 0;
        DecrementLockCount();
    }

    internal static object GetLockObject() => lockHandle == 0 ? null : GCHandle.FromIntPtr(lockHandle).Target;

    internal static void SetLockObject(object value)
    {
        if (lockHandle == 0)
        {
            lockHandle = GCHandle.ToIntPtr(GCHandle.Alloc(value));
            return;
        }
        var handle = GCHandle.FromIntPtr(lockHandle);
        handle.Target = value;
    }

    internal static void ReleaseLockObject()
    {
        if (lockHandle == 0) return;
        GCHandle.FromIntPtr(lockHandle).Free();
        lockHandle = 0;
    }

    internal static void AtExitCleanup() => DestroyPtrArray(devInfos);
    internal static void FirstExitHandler() => DeleteGdiObject((CGdiObject*)videoBrush);
    internal static void SecondExitHandler() => DeleteGdiObject((CGdiObject*)videoPen);
}
