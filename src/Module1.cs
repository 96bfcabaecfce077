/*
 * Holds the module's start-up and shutdown bookkeeping, along with thin wrappers that dialog and
 * control handlers use to reach native window, drawing and string objects through raw pointers and
 * fixed byte offsets. Loading takes a reference count, records a failure message in a GC handle
 * slot before each phase, and on failure undoes the count and throws using that message. Exit runs
 * at most once per process through an exchange guard, and uninitializes the module only when the
 * count reaches zero. A shared lock object is counted by callers and released at zero, and both
 * exit lists rely on it existing first. The panel handlers keep four toggle buttons mutually
 * exclusive and switch the video layout to match.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using ATL;
using Interop;

internal partial class Module1
{
	/// <summary>
	/// Treats the process as detaching when the main reason is uint.MaxValue or the other reason
	/// has been set to anything but uint.MaxValue; otherwise only reasons 0 and 1 count as not
	/// detaching. For example, reason 1 gives false and reason 3 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsProcessDetaching()
	{
		if (__native_dllmain_reason == uint.MaxValue)
		{
			return true;
		}
		if (__native_vcclrit_reason != uint.MaxValue)
		{
			return true;
		}
		return __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
	}

	internal unsafe static int PinCookie(void* cookie)
	{
		GC.KeepAlive((object)2147483647);
		return 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsStartupInProgress()
	{
		// The native start-up state is checked only on the process branch. Domain initialization
		// alone is enough to return true.
		return (NeedsDomainInitialization() && !domainInitialized) || (NeedsProcessInitialization() && !processInitialized && __native_startup_state == __enative_startup_state.__uninitialized);
	}

	/// <summary>
	/// These reset helpers only put one shared field back to its starting value; the progress ones
	/// all return to PROCESSING.
	/// </summary>
	internal unsafe static void ResetAppExitFlag()
	{
		appExitFlag = 0;
	}

	internal unsafe static void ResetExitGuard()
	{
		exitGuard = 0;
	}

	internal unsafe static void ClearRunFlag()
	{
		runFlag = false;
	}

	internal unsafe static void ResetUploadProgress()
	{
		uploadProgress = Progress.State.PROCESSING;
	}

	internal unsafe static void ResetDownloadProgress()
	{
		downloadProgress = Progress.State.PROCESSING;
	}

	internal unsafe static void ResetScanProgress()
	{
		scanProgress = Progress.State.PROCESSING;
	}

	internal unsafe static void ResetBackupProgress()
	{
		backupProgress = Progress.State.PROCESSING;
	}

	/// <summary>
	/// The message is stored before InitializeDefaultDomain runs, so a throw from that call is
	/// reported with this text by the load handler.
	/// </summary>
	internal unsafe static void ReportInitFailure(Interop.LanguageSupport* support)
	{
		SetHandleMessage((NativeHandleSlot*)(void*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		InitializeDefaultDomain();
	}

	/// <summary>
	/// Replaces the stored failure text first, so a failure while registering the exit handler is
	/// reported as an unload-registration problem.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void RegisterUnloadHandlers(Interop.LanguageSupport* support)
	{
		SetHandleMessage((NativeHandleSlot*)(void*)support, "The C++ module failed to load during registration for the unload events.\n");
		RegisterProcessExitHandler(new EventHandler(OnProcessExit));
	}

	internal unsafe static void RunAppExitCallback()
	{
		_app_exit_callback();
	}

	/// <summary>
	/// Runs the exit callback, then clears the domain flag, shuts native state down only if it was
	/// started, and clears the process flag last. The native start-up state goes back to
	/// uninitialized so a later start-up check sees it as not yet started.
	/// </summary>
	internal unsafe static int RunExitCleanup(void* cookie)
	{
		_exit_callback();
		domainInitialized = false;
		if (nativeStarted)
		{
			_cexit();
			__native_startup_state = __enative_startup_state.__uninitialized;
			nativeStarted = false;
		}
		processInitialized = false;
		return 0;
	}

	/// <summary>
	/// Does nothing while appExitFlag is zero. The exchange on exitGuard lets only the first caller
	/// in, so a second exit event cannot run the callback or decrement the count again.
	/// </summary>
	[PrePrepareMethod]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal static void OnProcessExit(object source, EventArgs arguments)
	{
		if (appExitFlag == 0)
		{
			return;
		}
		if (Interlocked.Exchange(ref exitGuard, 1) == 0)
		{
			// The decrement result is captured before the callback runs, so only the caller that
			// brings the count from 1 to 0 uninitializes the module.
			bool isLastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			_app_exit_callback();
			if (isLastReference)
			{
				UninitializeModule();
			}
		}
	}

	/// <summary>
	/// Undoes the reference taken by LoadNativeModule. Any error raised during this cleanup is
	/// passed to ReportUnloadFailure together with the original load error; the second catch
	/// handles throws that are not Exception objects and passes null instead.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void FinalizeFailedLoad(Interop.LanguageSupport* support, Exception innerException)
	{
		try
		{
			bool isLastReference = Interlocked.Decrement(ref moduleRefCount) == 0;
			RunAppExitCallback();
			if (isLastReference)
			{
				UninitializeModule();
			}
		}
		catch (Exception ex)
		{
			ReportUnloadFailure(innerException, ex);
		}
		catch
		{
			ReportUnloadFailure(innerException, null);
		}
	}

	/// <summary>
	/// Increments the module count inside a finally block so the increment and the flag that
	/// records it happen together. The catch blocks undo the count only when the flag is set, then
	/// throw using whatever failure text was stored most recently.
	/// </summary>
	[DebuggerStepThrough]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	internal unsafe static void LoadNativeModule(Interop.LanguageSupport* support)
	{
		bool refCountIncremented = false;
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			SetHandleMessage((NativeHandleSlot*)(void*)support, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				Interlocked.Increment(ref moduleRefCount);
				refCountIncremented = true;
			}
			InitializeModule(support);
		}
		catch (Exception ex)
		{
			if (refCountIncremented)
			{
				FinalizeFailedLoad(support, ex);
			}
			ThrowModuleLoadException(GetHandleMessage((NativeHandleSlot*)(void*)support), ex);
		}
		catch
		{
			if (refCountIncremented)
			{
				FinalizeFailedLoad(support, null);
			}
			ThrowModuleLoadException(GetHandleMessage((NativeHandleSlot*)(void*)support), (Exception)null);
		}
	}

	/// <summary>
	/// The slot must be allocated here before SetHandleMessage or GetHandleMessage read it, and
	/// freed with FreeNativeHandle once loading has finished.
	/// </summary>
	internal unsafe static Interop.LanguageSupport* AllocateNativeHandle(Interop.LanguageSupport* support)
	{
		AllocGCHandleSlot((NativeHandleSlot*)(void*)support);
		return support;
	}

	internal unsafe static void FreeNativeHandle(Interop.LanguageSupport* support)
	{
		FreeGCHandleSlot((NativeHandleSlot*)(void*)support);
	}

	/// <summary>
	/// Allocates a GC handle with no target and stores its value as a 32-bit int in the first four
	/// bytes of the slot. SetHandleMessage later points that handle at a string.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static NativeHandleSlot* AllocGCHandleSlot(NativeHandleSlot* keeper)
	{
		*(int*)keeper = (int)((IntPtr)GCHandle.Alloc(null)).ToPointer();
		return keeper;
	}

	/// <summary>
	/// Frees the handle, then writes zero into the slot so the old handle value cannot be read
	/// again.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void FreeGCHandleSlot(NativeHandleSlot* keeper)
	{
		((GCHandle)new IntPtr(*(int*)keeper)).Free();
		*(int*)keeper = 0;
	}

	[DebuggerStepThrough]
	internal unsafe static NativeHandleSlot* SetHandleMessage(NativeHandleSlot* keeper, string str)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)keeper);
		handle.Target = str;
		return keeper;
	}

	internal unsafe static string GetHandleMessage(NativeHandleSlot* keeper)
	{
		return (string)((GCHandle)new IntPtr(*(int*)keeper)).Target;
	}

	/// <summary>
	/// Gives back the saved handle boxed as a value type, or null when no handle has been saved.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static ValueType GetSavedHandleTarget()
	{
		if (lockHandle != null)
		{
			return (ValueType)GCHandle.FromIntPtr(new IntPtr(lockHandle));
		}
		return null;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool HasLockObject()
	{
		return GetLockObject() != null;
	}

	/// <summary>
	/// The first caller creates the lock object and resets the count to 0; every caller then adds
	/// one. Two calls leave the count at 2, and two later DecrementLockCount calls release the
	/// object on the second.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static void EnsureLockObject()
	{
		if (!HasLockObject())
		{
			object value = new object();
			lockHandle = 0;
			SetLockObject(value);
			lockCount = 0;
		}
		lockCount++;
	}

	/// <summary>
	/// Does nothing and returns false when no lock object exists, so callers must pair each
	/// TryExitLock with a successful TryEnterLock.
	/// </summary>
	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryEnterLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Enter(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool TryExitLock()
	{
		bool result = false;
		if (HasLockObject())
		{
			Monitor.Exit(GetLockObject());
			result = true;
		}
		return result;
	}

	[DebuggerStepThrough]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool InitializeLockIfNeeded()
	{
		EnsureLockObject();
		return HasLockObject();
	}

	/// <summary>
	/// Releases the shared lock object once the count reaches zero, so calls must balance
	/// EnsureLockObject exactly.
	/// </summary>
	[DebuggerStepThrough]
	internal static void DecrementLockCount()
	{
		lockCount--;
		if (lockCount == 0)
		{
			ReleaseLockObject();
		}
	}

	/// <summary>
	/// Allocates 128 bytes for the exit list, which holds 32 four-byte entries. Begin and end both
	/// start at the same encoded pointer, which marks the list as empty. Returns 0 when the lock
	/// object cannot be set up.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_m()
	{
		int result = 0;
		if (InitializeLockIfNeeded())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			onExitBegin = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			onExitEnd = onExitBegin;
			onExitListSize = 32u;
			result = 1;
		}
		return result;
	}

	/// <summary>
	/// Builds the per-domain list the same way, but returns 1 whether or not the lock setup and
	/// allocation happened.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static int _initatexit_app_domain()
	{
		if (InitializeLockIfNeeded())
		{
			IntPtr intPtr = Marshal.AllocHGlobal(128);
			__onexitbegin_app_domain = (delegate*<void>*)_encode_pointer(intPtr.ToPointer());
			__onexitend_app_domain = __onexitbegin_app_domain;
			__exit_list_size_app_domain = 32u;
		}
		return 1;
	}

	[DebuggerStepThrough]
	internal static ModuleHandle GetThisModuleHandle()
	{
		return typeof(ThisModule).Module.ModuleHandle;
	}

	/// <summary>
	/// Uses the pointer value as a metadata token, resolves it against this module and returns the
	/// method's native entry point.
	/// </summary>
	[DebuggerStepThrough]
	internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
	{
		ModuleHandle moduleHandle = GetThisModuleHandle();
		RuntimeMethodHandle runtimeMethodHandle = moduleHandle.ResolveMethodHandle((int)methodToken);
		IntPtr functionPointer = runtimeMethodHandle.GetFunctionPointer();
		return (delegate*<void*>)functionPointer.ToPointer();
	}

	internal unsafe static AFX_MSGMAP* GetButtonMessageMap(CButtonPv* button)
	{
		return GetButtonStaticMessageMap();
	}

	internal unsafe static int OnEraseBackgroundButton(CButtonPv* button, CDC* pDC)
	{
		return 1;
	}

	/// <summary>
	/// After default handling, a non-zero field at offset 92 means the button grabs mouse capture
	/// unless it already holds it; otherwise the press goes to HandleButtonPress.
	/// </summary>
	internal unsafe static void OnLButtonDownButton(CButtonPv* button, uint nFlags, CPoint point)
	{
		CallDefaultWndProc((CWnd*)button);
		if (*(int*)((byte*)button + 92) != 0)
		{
			if ((nint)button != (nint)WndFromHandle(GetCapture()))
			{
				WndFromHandle(SetCapture(*(int*)((byte*)button + 32)));
			}
		}
		else
		{
			HandleButtonPress(button);
		}
	}

	/// <summary>
	/// Clears the offset 92 flag and releases capture only when that flag was set, but always
	/// schedules a redraw of the button window.
	/// </summary>
	internal unsafe static void OnKillFocusButton(CButtonPv* button, CWnd* pNewWnd)
	{
		CallDefaultWndProc((CWnd*)button);
		if (*(int*)((byte*)button + 92) != 0)
		{
			*(int*)((byte*)button + 92) = 0;
			ReleaseCapture();
		}
		InvalidateRect(*(int*)((byte*)button + 32), null, 0);
	}

	/// <summary>
	/// Returns 0 without touching any fields when subclassing fails; on success it records the ID
	/// at offset 88 and sets offset 96 to 1.
	/// </summary>
	internal unsafe static int CreateButtonControl(CButtonPv* button, uint nID, CWnd* pParent)
	{
		if (SubclassDialogItem((CWnd*)button, nID, pParent) == 0)
		{
			return 0;
		}
		*(int*)((byte*)button + 88) = (int)nID;
		*(int*)((byte*)button + 96) = 1;
		return 1;
	}

	/// <summary>
	/// Zeros the first 24 bytes as three 8-byte fields.
	/// </summary>
	internal unsafe static CFileStatus* ClearFileStatus(CFileStatus* status)
	{
		*(long*)status = 0L;
		*(long*)((byte*)status + 8) = 0L;
		*(long*)((byte*)status + 16) = 0L;
		return status;
	}

	/// <summary>
	/// Fields are laid out as left, top, right and bottom at offsets 0, 4, 8 and 12; GetRectWidth
	/// and GetRectHeight read them back.
	/// </summary>
	internal unsafe static CRect* SetRectBounds(CRect* rect, int left, int top, int right, int bottom)
	{
		*(int*)rect = left;
		*(int*)((byte*)rect + 4L) = top;
		*(int*)((byte*)rect + 8L) = right;
		*(int*)((byte*)rect + 12L) = bottom;
		return rect;
	}

	internal unsafe static void* AllocateMemory(uint nSize)
	{
		return @new(nSize);
	}

	internal unsafe static tagRECT* RectAsTagRect(CRect* rect)
	{
		return (tagRECT*)rect;
	}

	/// <summary>
	/// Offset 32 of a window object holds the window handle that every wrapper here passes to
	/// native calls.
	/// </summary>
	internal unsafe static CWnd* GetParentWindow(CWnd* window)
	{
		return WndFromHandle(GetParent(*(int*)((byte*)window + 32)));
	}

	internal unsafe static void OnLButtonDownWnd(CWnd* window, uint nFlags, CPoint point)
	{
		CallDefaultWndProc(window);
	}

	internal unsafe static void GetWindowBounds(CWnd* window, tagRECT* lpRect)
	{
		GetWindowRect(*(int*)((byte*)window + 32), lpRect);
	}

	/// <summary>
	/// A null source yields a null source device context; otherwise the context is read from offset
	/// 4 of the source object, as it is for the destination.
	/// </summary>
	internal unsafe static int StretchBltDC(CDC* dc, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, int nSrcWidth, int nSrcHeight, uint dwRop)
	{
		HDC__* sourceHdc;
		if (pSrcDC == null)
		{
			sourceHdc = null;
		}
		else
		{
			sourceHdc = (HDC__*)*(int*)((byte*)pSrcDC + 4);
		}
		return StretchBlt(*(int*)((byte*)dc + 4), x, y, nWidth, nHeight, sourceHdc, xSrc, ySrc, nSrcWidth, nSrcHeight, dwRop);
	}

	/// <summary>
	/// Subtracts left from right, so left 10 and right 50 give 40. The height is bottom minus top
	/// in the same way.
	/// </summary>
	internal unsafe static int GetRectWidth(CRect* rect)
	{
		return *(int*)((byte*)rect + 8) - *(int*)rect;
	}

	internal unsafe static int GetRectHeight(CRect* rect)
	{
		return *(int*)((byte*)rect + 12) - *(int*)((byte*)rect + 4);
	}

	internal unsafe static int BitBltDC(CDC* dc, int x, int y, int nWidth, int nHeight, CDC* pSrcDC, int xSrc, int ySrc, uint dwRop)
	{
		HDC__* sourceHdc;
		if (pSrcDC == null)
		{
			sourceHdc = null;
		}
		else
		{
			sourceHdc = (HDC__*)*(int*)((byte*)pSrcDC + 4);
		}
		return BitBlt(*(int*)((byte*)dc + 4), x, y, nWidth, nHeight, sourceHdc, xSrc, ySrc, dwRop);
	}

	internal unsafe static void* GetGdiHandle(CGdiObject* gdiObject)
	{
		void* handle;
		if (gdiObject != null)
		{
			handle = (void*)*(int*)((byte*)gdiObject + 4);
		}
		else
		{
			handle = null;
		}
		return handle;
	}

	/// <summary>
	/// A null bitmap selects a null handle, and the previously selected object comes back cast as a
	/// bitmap pointer.
	/// </summary>
	internal unsafe static CBitmap* SelectBitmap(CDC* dc, CBitmap* pBitmap)
	{
		void* bitmapHandle;
		if (pBitmap != null)
		{
			bitmapHandle = (void*)*(int*)((byte*)pBitmap + 4);
		}
		else
		{
			bitmapHandle = null;
		}
		return (CBitmap*)SelectGdiObject(*(int*)((byte*)dc + 4), bitmapHandle);
	}

	internal unsafe static int CreateCompatibleDc(CDC* dc, CDC* pDC)
	{
		HDC__* sourceHdc;
		if (pDC != null)
		{
			sourceHdc = (HDC__*)*(int*)((byte*)pDC + 4);
		}
		else
		{
			sourceHdc = null;
		}
		return AttachDeviceContext(dc, CreateCompatibleDC(sourceHdc));
	}

	internal unsafe static void DeleteMemory(void* p)
	{
		delete(p);
	}

	internal unsafe static CRuntimeClass* GetCtrlPanel1RuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	/// <summary>
	/// Binds eleven member controls by ID. The four at offsets 8616, 10740, 12864 and 14988 are the
	/// toggle buttons that the slot click handlers update.
	/// </summary>
	internal unsafe static void DoDataExchangeCtrlPanel1(CCtrlPanel1* panel, CDataExchange* pDX)
	{
		DDX_Control(pDX, 118, (CWnd*)((byte*)panel + 120));
		DDX_Control(pDX, 120, (CWnd*)((byte*)panel + 2244));
		DDX_Control(pDX, 186, (CWnd*)((byte*)panel + 4368));
		DDX_Control(pDX, 162, (CWnd*)((byte*)panel + 6492));
		DDX_Control(pDX, 200, (CWnd*)((byte*)panel + 8616));
		DDX_Control(pDX, 202, (CWnd*)((byte*)panel + 10740));
		DDX_Control(pDX, 204, (CWnd*)((byte*)panel + 12864));
		DDX_Control(pDX, 130, (CWnd*)((byte*)panel + 14988));
		DDX_Control(pDX, 32116, (CWnd*)((byte*)panel + 21360));
		DDX_Control(pDX, 1275, (CWnd*)((byte*)panel + 17112));
		DDX_Control(pDX, 1277, (CWnd*)((byte*)panel + 19236));
	}

	internal unsafe static AFX_MSGMAP* GetCtrlPanel1MessageMap(CCtrlPanel1* panel)
	{
		return GetCtrlPanel1StaticMessageMap();
	}

	/// <summary>
	/// Kind 0 passes show command 5 to the window at offset 21472 and 0 to the one at 21476; kind 1
	/// swaps them. Zero handles are skipped, and any other kind changes nothing.
	/// </summary>
	internal unsafe static void ApplyPanelMode(CCtrlPanel1* panel, int kind)
	{
		switch (kind)
		{
		case 0:
		{
			uint firstWindow = (uint)(*(int*)((byte*)panel + 21472));
			if (firstWindow != 0)
			{
				ShowWindowByHandle(firstWindow, 5);
			}
			uint secondWindow = (uint)(*(int*)((byte*)panel + 21476));
			if (secondWindow == 0)
			{
				break;
			}
			ShowWindowByHandle(secondWindow, 0);
			break;
		}
		case 1:
		{
			uint firstWindow = (uint)(*(int*)((byte*)panel + 21472));
			if (firstWindow != 0)
			{
				ShowWindowByHandle(firstWindow, 0);
			}
			uint secondWindow = (uint)(*(int*)((byte*)panel + 21476));
			if (secondWindow == 0)
			{
				break;
			}
			ShowWindowByHandle(secondWindow, 5);
			break;
		}
		}
	}

	internal unsafe static void InitAboutDialog(CAboutDlg* dialog)
	{
		InitializeDialogBase((CDialog*)dialog);
	}

	/// <summary>
	/// Reads the selected flag of this slot's button, at 8616 + 424 = 9040. When it is set, the
	/// other three buttons with a non-zero field at offset 132 are cleared and redrawn, and the
	/// view, if present, switches to the 4x4 layout with a grid count of 4. When it is clear, this
	/// button is marked selected again, so one button stays chosen.
	/// </summary>
	internal unsafe static void HandlePanelSlot1Click(CCtrlPanel1* panel)
	{
		if (*(int*)((byte*)panel + 9040) != 0)
		{
			if (*(int*)((byte*)panel + 10740 + 132) != 0)
			{
				*(int*)((byte*)panel + 10740 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 10740 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 12864 + 132) != 0)
			{
				*(int*)((byte*)panel + 12864 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 12864 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 14988 + 132) != 0)
			{
				*(int*)((byte*)panel + 14988 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 14988 + 32), null, 1);
			}
			CP2PCamLiveForPCView* p2PCamLiveForPCView = g_P2PCamLiveForPCView;
			if (p2PCamLiveForPCView != null)
			{
				SetVideoLayoutMode((CVideoWndMgr*)((byte*)p2PCamLiveForPCView + 96), CVideoWndMgr.ENUM_MODE.MODE_4x4);
				SetPanelGridCount(panel, 4);
			}
		}
		else if (*(int*)((byte*)panel + 8616 + 132) != 0)
		{
			*(int*)((byte*)panel + 8616 + 424) = 1;
			InvalidateRect(*(int*)((byte*)panel + 8616 + 32), null, 1);
		}
	}

	/// <summary>
	/// Same pattern for the button at 10740, whose flag sits at 10740 + 424 = 11164; selecting it
	/// picks the 6x6 layout and a count of 6.
	/// </summary>
	internal unsafe static void HandlePanelSlot2Click(CCtrlPanel1* panel)
	{
		if (*(int*)((byte*)panel + 11164) != 0)
		{
			if (*(int*)((byte*)panel + 8616 + 132) != 0)
			{
				*(int*)((byte*)panel + 8616 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 8616 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 12864 + 132) != 0)
			{
				*(int*)((byte*)panel + 12864 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 12864 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 14988 + 132) != 0)
			{
				*(int*)((byte*)panel + 14988 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 14988 + 32), null, 1);
			}
			CP2PCamLiveForPCView* p2PCamLiveForPCView = g_P2PCamLiveForPCView;
			if (p2PCamLiveForPCView != null)
			{
				SetVideoLayoutMode((CVideoWndMgr*)((byte*)p2PCamLiveForPCView + 96), CVideoWndMgr.ENUM_MODE.MODE_6x6);
				SetPanelGridCount(panel, 6);
			}
		}
		else if (*(int*)((byte*)panel + 10740 + 132) != 0)
		{
			*(int*)((byte*)panel + 10740 + 424) = 1;
			InvalidateRect(*(int*)((byte*)panel + 10740 + 32), null, 1);
		}
	}

	/// <summary>
	/// Button at 12864, flag at 13288; selecting it picks the 9x9 layout and a count of 9.
	/// </summary>
	internal unsafe static void HandlePanelSlot3Click(CCtrlPanel1* panel)
	{
		if (*(int*)((byte*)panel + 13288) != 0)
		{
			if (*(int*)((byte*)panel + 8616 + 132) != 0)
			{
				*(int*)((byte*)panel + 8616 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 8616 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 10740 + 132) != 0)
			{
				*(int*)((byte*)panel + 10740 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 10740 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 14988 + 132) != 0)
			{
				*(int*)((byte*)panel + 14988 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 14988 + 32), null, 1);
			}
			CP2PCamLiveForPCView* p2PCamLiveForPCView = g_P2PCamLiveForPCView;
			if (p2PCamLiveForPCView != null)
			{
				SetVideoLayoutMode((CVideoWndMgr*)((byte*)p2PCamLiveForPCView + 96), CVideoWndMgr.ENUM_MODE.MODE_9x9);
				SetPanelGridCount(panel, 9);
			}
		}
		else if (*(int*)((byte*)panel + 12864 + 132) != 0)
		{
			*(int*)((byte*)panel + 12864 + 424) = 1;
			InvalidateRect(*(int*)((byte*)panel + 12864 + 32), null, 1);
		}
	}

	/// <summary>
	/// Button at 14988, flag at 15412; selecting it picks the 16x16 layout and a count of 16.
	/// </summary>
	internal unsafe static void HandlePanelSlot4Click(CCtrlPanel1* panel)
	{
		if (*(int*)((byte*)panel + 15412) != 0)
		{
			if (*(int*)((byte*)panel + 8616 + 132) != 0)
			{
				*(int*)((byte*)panel + 8616 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 8616 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 10740 + 132) != 0)
			{
				*(int*)((byte*)panel + 10740 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 10740 + 32), null, 1);
			}
			if (*(int*)((byte*)panel + 12864 + 132) != 0)
			{
				*(int*)((byte*)panel + 12864 + 424) = 0;
				InvalidateRect(*(int*)((byte*)panel + 12864 + 32), null, 1);
			}
			CP2PCamLiveForPCView* p2PCamLiveForPCView = g_P2PCamLiveForPCView;
			if (p2PCamLiveForPCView != null)
			{
				SetVideoLayoutMode((CVideoWndMgr*)((byte*)p2PCamLiveForPCView + 96), CVideoWndMgr.ENUM_MODE.MODE_16x16);
				SetPanelGridCount(panel, 16);
			}
		}
		else if (*(int*)((byte*)panel + 14988 + 132) != 0)
		{
			*(int*)((byte*)panel + 14988 + 424) = 1;
			InvalidateRect(*(int*)((byte*)panel + 14988 + 32), null, 1);
		}
	}

	/// <summary>
	/// Reads the current selection from the control at offset 21392, saves it at offset 21480 and
	/// applies it through ApplyPanelMode, so a selection other than 0 or 1 is stored but shows
	/// nothing.
	/// </summary>
	internal unsafe static void OnModeSelectionChanged(CCtrlPanel1* panel, tagNMHDR* pNMHDR, int* pResult)
	{
		int selection = SendMessageW(*(int*)((byte*)panel + 21392), 4875u, 0u, 0);
		*(int*)((byte*)panel + 21480) = selection;
		ApplyPanelMode(panel, selection);
		*pResult = 0;
	}

	/// <summary>
	/// Only when the window at offset 21472 exists does it reset that window and start timer 1234
	/// on it; the result is always 0.
	/// </summary>
	internal unsafe static int OnPanelCommand(CCtrlPanel1* panel, uint wParam, int lParam)
	{
		uint windowHandle = (uint)(*(int*)((byte*)panel + 21472));
		if (windowHandle != 0)
		{
			ResetWindowState(windowHandle);
			StartWindowTimer(*(int*)((byte*)panel + 21472), 1234u);
		}
		return 0;
	}

	/// <summary>
	/// For message 256, it reads the key from offset 8 of the message and swallows two key codes by
	/// returning 1, so the dialog base never handles them. Every other message goes to the dialog's
	/// normal pre-translation.
	/// </summary>
	internal unsafe static int PreTranslatePanelMessage(CCtrlPanel1* panel, tagMSG* pMsg)
	{
		if (*(int*)((byte*)pMsg + 4) == 256)
		{
			uint key = (uint)(*(int*)((byte*)pMsg + 8));
			if (key == 13 || key == 27)
			{
				return 1;
			}
		}
		return DialogPreTranslateMessage((CDialog*)panel, pMsg);
	}

	internal unsafe static void RefreshPanelState(CCtrlPanel1* panel)
	{
		UpdatePanelState(panel);
	}

	internal unsafe static void ApplyPanelSettings(CCtrlPanel1* panel)
	{
		LoadPanelSettings(panel);
	}

	internal unsafe static int ShowMessageBox(CWnd* window, char* lpszText, char* lpszCaption, uint nType)
	{
		return WindowMessageBox(window, lpszText, lpszCaption, nType);
	}

	/// <summary>
	/// Checks the index against the count at offset 8, then returns the data pointer from offset 4
	/// plus four bytes per element; index 2 gives data + 8. Out-of-range indexes throw, so the null
	/// return is not reached in normal flow.
	/// </summary>
	internal unsafe static CString* GetStringArrayElement(CStringArray* array, int index)
	{
		if (index >= 0 && index < *(int*)((byte*)array + 8))
		{
			return (CString*)(index * 4 + *(int*)((byte*)array + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static ATL.CTime* SetTimeValue(ATL.CTime* timeValue, long time)
	{
		*(long*)timeValue = time;
		return timeValue;
	}

	internal unsafe static HWND__* GetWindowHandle(CWnd* window)
	{
		HWND__* handle;
		if (window != null)
		{
			handle = (HWND__*)*(int*)((byte*)window + 32);
		}
		else
		{
			handle = null;
		}
		return handle;
	}

	/// <summary>
	/// Uses the same count check and four-byte element step as the string array accessor.
	/// </summary>
	internal unsafe static void** GetPointerArrayElement(CPtrArray* array, int index)
	{
		if (index >= 0 && index < *(int*)((byte*)array + 8))
		{
			return (void**)(index * 4 + *(int*)((byte*)array + 4));
		}
		AfxThrowInvalidArgException();
		return null;
	}

	internal unsafe static CSize* SetSizeValues(CSize* size, int initCX, int initCY)
	{
		*(int*)size = initCX;
		*(int*)((byte*)size + 4L) = initCY;
		return size;
	}

	internal unsafe static CRuntimeClass* GetCtrlPanel2RuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangeCtrlPanel2(CCtrlPanel2* panel, CDataExchange* pDX)
	{
	}

	/// <summary>
	/// Assigns the seven strings to consecutive four-byte slots from offset 1724 to 1748, in
	/// argument order.
	/// </summary>
	internal unsafe static void SetDevInfoFields(CDevInfo* devInfo, char* field0, char* field1, char* field2, char* field3, char* field4, char* field5, char* field6)
	{
		AssignString((CString*)((byte*)devInfo + 1724), field0);
		AssignString((CString*)((byte*)devInfo + 1728), field1);
		AssignString((CString*)((byte*)devInfo + 1732), field2);
		AssignString((CString*)((byte*)devInfo + 1736), field3);
		AssignString((CString*)((byte*)devInfo + 1740), field4);
		AssignString((CString*)((byte*)devInfo + 1744), field5);
		AssignString((CString*)((byte*)devInfo + 1748), field6);
	}

	/// <summary>
	/// One specific HRESULT is raised as a memory exception; every other value is raised as an OLE
	/// exception carrying that code.
	/// </summary>
	internal static void ThrowOnFailedHResult(int hr)
	{
		if (hr == -2147024882)
		{
			AfxThrowMemoryException();
		}
		AfxThrowOleException(hr);
	}

	internal unsafe static CRuntimeClass* GetDevManageWifiRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangeWifi(CDevManageWifi* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 32104, (CWnd*)((byte*)dialog + 128));
	}

	internal unsafe static AFX_MSGMAP* GetDevManageWifiMessageMap(CDevManageWifi* dialog)
	{
		return GetWifiStaticMessageMap();
	}

	internal unsafe static void CloseWifiDialog(CDevManageWifi* dialog)
	{
		CancelDialog((CDialog*)dialog);
	}

	/// <summary>
	/// The combo box wrappers send a single message to the handle at offset 32 and return its
	/// result unchanged.
	/// </summary>
	internal unsafe static int GetComboItemCount(CComboBox* comboBox)
	{
		return SendMessageW(*(int*)((byte*)comboBox + 32), 326u, 0u, 0);
	}

	internal unsafe static int SelectComboItem(CComboBox* comboBox, int nSelect)
	{
		return SendMessageW(*(int*)((byte*)comboBox + 32), 334u, (uint)nSelect, 0);
	}

	internal unsafe static int FindComboItem(CComboBox* comboBox, char* lpszString)
	{
		return SendMessageW(*(int*)((byte*)comboBox + 32), 332u, 0u, lpszString);
	}

	internal unsafe static CRuntimeClass* GetDevModifyPasswdRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangePasswd(CDevModifyPasswd* dialog, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* GetDevModifyPasswdMessageMap(CDevModifyPasswd* dialog)
	{
		return GetPasswdStaticMessageMap();
	}

	/// <summary>
	/// Runs the base dialog setup first so the window handle exists, sends the value at offset 116
	/// with message 128 twice (wParam 1, then 0), sends message 197 with 15 to items 223, 224 and
	/// 225, and then loads the fields.
	/// </summary>
	internal unsafe static int InitPasswdDialog(CDevModifyPasswd* dialog)
	{
		CallBaseInitDialog((CDialog*)dialog);
		SendMessageW(*(int*)((byte*)dialog + 32), 128u, 1u, *(int*)((byte*)dialog + 116));
		SendMessageW(*(int*)((byte*)dialog + 32), 128u, 0u, *(int*)((byte*)dialog + 116));
		SendMessageW(*(int*)((byte*)GetDialogItem((CWnd*)dialog, 223) + 32), 197u, 15u, 0);
		SendMessageW(*(int*)((byte*)GetDialogItem((CWnd*)dialog, 224) + 32), 197u, 15u, 0);
		SendMessageW(*(int*)((byte*)GetDialogItem((CWnd*)dialog, 225) + 32), 197u, 15u, 0);
		LoadPasswdFields(dialog);
		return 1;
	}

	internal unsafe static void CloseDevModifyPasswd(CDevModifyPasswd* dialog)
	{
		CancelDialog((CDialog*)dialog);
	}

	/// <summary>
	/// Compares the first string against the raw character data of the second and returns true when
	/// StringEquals gives a non-zero result.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AreStringsEqual(CString* str1, CString* str2)
	{
		return StringEquals(str1, GetStringData(str2)) != 0;
	}

	internal unsafe static CRuntimeClass* GetDialogPanTiltRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangePanTilt(CDialogPanTilt* dialog, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* GetDialogPanTiltMessageMap(CDialogPanTilt* dialog)
	{
		return GetPanTiltStaticMessageMap();
	}

	/// <summary>
	/// When the field at offset 116 is non-zero, the caller's template and parent are used.
	/// Otherwise both arguments are ignored and resource 2025 is created with the parent pointer
	/// stored at offset 120.
	/// </summary>
	internal unsafe static int CreatePanTiltDialog(CDialogPanTilt* dialog, char* lpszTemplateName, CWnd* pParentWnd)
	{
		if (*(int*)((byte*)dialog + 116) != 0)
		{
			return CreateDialogWindow((CDialog*)dialog, lpszTemplateName, pParentWnd);
		}
		return CreateDialogWindow((CDialog*)dialog, 2025, (CWnd*)*(int*)((byte*)dialog + 120));
	}

	/// <summary>
	/// Rewrites the extended style at index -20: AND with -262145, the complement of 0x40000,
	/// clears that bit, and OR with 0x80 sets another. The dialog reports success only if control
	/// setup returns non-zero.
	/// </summary>
	internal unsafe static int InitPanTiltDialog(CDialogPanTilt* dialog)
	{
		CallBaseInitDialog((CDialog*)dialog);
		SetWindowLongW(*(int*)((byte*)dialog + 32), -20, GetWindowLongW(*(int*)((byte*)dialog + 32), -20) & -262145 | 0x80);
		return ((SetupPanTiltControls(dialog) != 0) ? 1 : 0);
	}

	internal unsafe static int OnEraseBackgroundPanTilt(CDialogPanTilt* dialog, CDC* pDC)
	{
		return 1;
	}

	internal unsafe static CPoint* SetPointValues(CPoint* point, int initX, int initY)
	{
		*(int*)point = initX;
		*(int*)((byte*)point + 4L) = initY;
		return point;
	}

	internal unsafe static CRuntimeClass* GetDlgDevInfoRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	/// <summary>
	/// Each text field is exchanged and then limited: ID 224 to 20 characters, 223 to 64 and 225 to
	/// 15.
	/// </summary>
	internal unsafe static void DoDataExchangeDevInfo(CDlgDevInfo* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 249, (CWnd*)((byte*)dialog + 120));
		DDX_Text(pDX, 224, (CString*)((byte*)dialog + 212));
		DDV_MaxChars(pDX, (CString*)((byte*)dialog + 212), 20);
		DDX_Text(pDX, 223, (CString*)((byte*)dialog + 220));
		DDV_MaxChars(pDX, (CString*)((byte*)dialog + 220), 64);
		DDX_Text(pDX, 225, (CString*)((byte*)dialog + 224));
		DDV_MaxChars(pDX, (CString*)((byte*)dialog + 224), 15);
	}

	internal unsafe static AFX_MSGMAP* GetDlgDevInfoMessageMap(CDlgDevInfo* dialog)
	{
		return GetDevInfoStaticMessageMap();
	}

	internal unsafe static void CloseDevInfoDialog(CDlgDevInfo* dialog)
	{
		CancelDialog((CDialog*)dialog);
	}

	internal unsafe static uint SetListExtendedStyle(CListCtrl* listCtrl, uint dwNewStyle)
	{
		return (uint)SendMessageW(*(int*)((byte*)listCtrl + 32), 4150u, 0u, (int)dwNewStyle);
	}

	/// <summary>
	/// Inserts with a mask of 1 and zero state, image and parameter, so only the item text is set.
	/// </summary>
	internal unsafe static int AddListItem(CListCtrl* listCtrl, int nItem, char* lpszItem)
	{
		return InsertListItem(listCtrl, 1u, nItem, lpszItem, 0u, 0u, 0, 0);
	}

	internal unsafe static CRuntimeClass* GetDlgDevSchRecRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangeSchRec(CDlgDevSchRec* dialog, CDataExchange* pDX)
	{
	}

	internal unsafe static AFX_MSGMAP* GetDlgDevSchRecMessageMap(CDlgDevSchRec* dialog)
	{
		return GetSchRecStaticMessageMap();
	}

	internal unsafe static void CloseSchRecDialog(CDlgDevSchRec* dialog)
	{
		CancelDialog((CDialog*)dialog);
	}

	internal unsafe static void SetButtonCheck(CButton* button, int nCheck)
	{
		SendMessageW(*(int*)((byte*)button + 32), 241u, (uint)nCheck, 0);
	}

	internal unsafe static CRuntimeClass* GetDlgEmailSettingRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	internal unsafe static void DoDataExchangeEmailSetting(CDlgEmailSetting* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1177, (CWnd*)((byte*)dialog + 132));
	}

	internal unsafe static AFX_MSGMAP* GetDlgEmailSettingMessageMap(CDlgEmailSetting* dialog)
	{
		return GetEmailSettingStaticMessageMap();
	}

	internal unsafe static void CloseEmailSettingDialog(CDlgEmailSetting* dialog)
	{
		CancelDialog((CDialog*)dialog);
	}

	/// <summary>
	/// Reads the status and handle fields straight from fixed offsets 1752 and 1656 of the device
	/// record.
	/// </summary>
	internal unsafe static int GetDevInfoStatus(CDevInfo* devInfo)
	{
		return *(int*)((byte*)devInfo + 1752);
	}

	internal unsafe static void* GetDevInfoHandle(CDevInfo* devInfo)
	{
		return (void*)*(int*)((byte*)devInfo + 1656);
	}

	/// <summary>
	/// Adds AtExitCleanup to the exit list, which _initatexit_m must have set up before this call.
	/// </summary>
	internal unsafe static void RegisterAtExitCleanup()
	{
		_atexit_m((delegate*<void>)(&AtExitCleanup));
	}

	internal unsafe static CRuntimeClass* GetDlgEventPlayRuntimeClass()
	{
		return GetDialogRuntimeClass();
	}

	/// <summary>
	/// Binds three controls by ID; the notify handler below leaves the result untouched.
	/// </summary>
	internal unsafe static void DoDataExchangeEventPlay(CDlgEventPlay* dialog, CDataExchange* pDX)
	{
		DDX_Control(pDX, 1208, (CWnd*)((byte*)dialog + 128));
		DDX_Control(pDX, 1144, (CWnd*)((byte*)dialog + 216));
		DDX_Control(pDX, 1125, (CWnd*)((byte*)dialog + 300));
	}

	internal unsafe static AFX_MSGMAP* GetDlgEventPlayMessageMap(CDlgEventPlay* dialog)
	{
		return GetEventPlayStaticMessageMap();
	}

	internal unsafe static void OnEventPlayNotify(CDlgEventPlay* dialog, tagNMHDR* pNMHDR, int* pResult)
	{
	}
}
