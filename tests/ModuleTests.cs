/*
 * Sets the module's static fields directly and checks what its lock, exit-list, startup and reset
 * routines leave behind. The lock test first drains every remaining lock user, so its counts start
 * from none.
 */
using Xunit;
using M = Module1;

public unsafe class ModuleTests
{
    [Fact]
    public void LockCountsEachUserAndTheExitListsStartEmpty()
    {
        while (M.HasLockObject()) M.DecrementLockCount();
        Assert.False(M.TryEnterLock());
        // Each list initialiser returns 1 and leaves its list empty with room for 32 entries. The
        // lock count afterwards is 2.
        Assert.Equal(1, M._initatexit_m());
        Assert.Equal(1, M._initatexit_app_domain());
        Assert.True(M.onExitBegin == M.onExitEnd && M.__onexitbegin_app_domain == M.__onexitend_app_domain);
        Assert.Equal((32u, 32u, 2), (M.onExitListSize, M.__exit_list_size_app_domain, M.lockCount));
        Assert.True(M.TryEnterLock() && M.TryExitLock());
        // The app-domain exit callback releases one lock user, so the lock object stays. The
        // process callback removes it and clears both lists.
        M._app_exit_callback();
        Assert.True(M.HasLockObject());
        M._exit_callback();
        Assert.False(M.HasLockObject());
        Assert.True(M.onExitBegin == null && M.__onexitbegin_app_domain == null);
    }

    [Fact]
    public void ExitCleanupResetsTheNativeStateOnlyAfterANativeStart()
    {
        M.__native_startup_state = __enative_startup_state.__initialized;
        M.nativeStarted = false;
        M.domainInitialized = M.processInitialized = true;
        // Without a native start, cleanup clears both initialised flags but keeps the startup
        // state. With a native start, it also sets the state back to uninitialised.
        M.RunExitCleanup(null);
        Assert.Equal((__enative_startup_state.__initialized, false, false), (M.__native_startup_state, M.domainInitialized, M.processInitialized));
        M.nativeStarted = true;
        M.RunExitCleanup(null);
        Assert.Equal((__enative_startup_state.__uninitialized, false), (M.__native_startup_state, M.nativeStarted));
    }

    [Theory]
    [InlineData(uint.MaxValue, uint.MaxValue, true)]
    [InlineData(1u, uint.MaxValue, false)]
    [InlineData(0u, uint.MaxValue, false)]
    [InlineData(3u, uint.MaxValue, true)]
    [InlineData(1u, 0u, true)]
    public void ProcessDetachingFollowsTheRecordedReasons(uint dllMain, uint vcclrit, bool detaching)
    {
        (M.__native_dllmain_reason, M.__native_vcclrit_reason) = (dllMain, vcclrit);
        // Detaching is reported when both reasons are uint.MaxValue, when the DllMain reason is 3,
        // or when the other reason is 0. Both fields are restored afterwards for later tests.
        Assert.Equal(detaching, M.IsProcessDetaching());
        (M.__native_dllmain_reason, M.__native_vcclrit_reason) = (uint.MaxValue, uint.MaxValue);
    }

    [Fact]
    public void StartupIsInProgressUntilBothInitializationsRanAndTheFlagsReset()
    {
        (M.domainInitialized, M.processInitialized, M.__native_startup_state) = (false, true, __enative_startup_state.__initialized);
        Assert.True(M.IsStartupInProgress());
        (M.domainInitialized, M.processInitialized) = (true, false);
        Assert.False(M.IsStartupInProgress());
        M.__native_startup_state = __enative_startup_state.__uninitialized;
        Assert.True(M.IsStartupInProgress());
        (M.appExitFlag, M.exitGuard, M.runFlag, M.uploadProgress, M.backupProgress) = (1, 1, true, Progress.State.DONE, Progress.State.FAILED);
        M.ResetAppExitFlag(); M.ResetExitGuard(); M.ClearRunFlag(); M.ResetUploadProgress(); M.ResetBackupProgress();
        Assert.Equal((0, 0, false, Progress.State.PROCESSING, Progress.State.PROCESSING), (M.appExitFlag, M.exitGuard, M.runFlag, M.uploadProgress, M.backupProgress));
    }
}
