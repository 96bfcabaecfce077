// The module's own state: start-up and exit bookkeeping, progress states, the shell type and the
// live view.
internal unsafe partial class Module1
{
    internal static int appExitFlag, exitGuard, moduleRefCount, lockCount;
    internal static bool runFlag, nativeStarted, domainInitialized, processInitialized;
    internal static __enative_startup_state __native_startup_state;
    internal static uint __native_dllmain_reason = uint.MaxValue, __native_vcclrit_reason = uint.MaxValue;
    internal static nint lockHandle;
    // void*, not delegate*<void>*: Mono 6.8 crashes on a pointer to a function pointer in a signature.
    internal static void* onExitBegin, onExitEnd, __onexitbegin_app_domain, __onexitend_app_domain;
    internal static uint onExitListSize, __exit_list_size_app_domain;
    internal static Progress.State uploadProgress, downloadProgress, scanProgress, backupProgress;
    internal static Win32Type shellType;
    internal static int xpDrawMode = 1, drawMode;
    internal static CP2PCamLiveForPCView* g_P2PCamLiveForPCView;
}
