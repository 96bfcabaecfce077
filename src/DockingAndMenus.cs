internal partial class Module1
{
    /// <summary>
    /// Writes the new bounds into the region whose handle is stored at +4 of the CRgn, the same
    /// slot GetGdiObjectHandle reads.
    /// </summary>
    internal static unsafe void SetRectRegion(CRgn* region, int x1, int y1, int x2, int y2)
    {
        SetRectRgn(*(int*)((nint)region + 4), x1, y1, x2, y2);
    }
    /// <summary>
    /// Creates a new rectangular region and attaches its handle to the CRgn wrapper. The return
    /// value is whatever AttachGdiObject reports.
    /// </summary>
    internal static unsafe int CreateRectRegion(CRgn* region, int x1, int y1, int x2, int y2)
    {
        return AttachGdiObject((CGdiObject*)region, (void*)CreateRectRgn(x1, y1, x2, y2));
    }
    /// <summary>
    /// Allocates a block with an 8-byte header in front of it and pushes that header onto the
    /// singly linked list rooted at head. The caller gets the address just past the header. For
    /// example, a request for 100 bytes mallocs 108 and returns node + 8.
    /// </summary>
    internal static unsafe void* AllocateSafeAllocaBuffer(ATL._ATL_SAFE_ALLOCA_IMPL.AllocaBufferHead* head, uint nRequestedSize)
    {
        ATL._ATL_SAFE_ALLOCA_IMPL.AllocaBufferHead.CAtlSafeAllocBufferNode* node;
        uint totalSize = default;
        // Written as a subtraction so that the +8 cannot wrap. A request above uint.MaxValue - 8
        // instead passes the failure code to ThrowOnFailedHResult.
        if (uint.MaxValue - nRequestedSize >= 8)
        {
            totalSize = nRequestedSize + 8;
        }
        else
        {
            ThrowOnFailedHResult(-2147024809);
        }
        node = (ATL._ATL_SAFE_ALLOCA_IMPL.AllocaBufferHead.CAtlSafeAllocBufferNode*)malloc(totalSize);
        // When malloc fails, null is returned and the list is left untouched.
        if (node == null)
        {
            return null;
        }
        *(int*)node = *(int*)head;
        *(int*)head = (int)node;
        // The new node's first int holds the previous head, and head now points at the node.
        // Walking from head therefore visits the allocations newest first.
        return (void*)((nint)node + 8);
    }
    /// <summary>
    /// Stores tLeft + tRight only when the sum fits in 32 bits, and returns 0 in that case. For
    /// example, 0xFFFFFFF0 + 0x20 fails the check (15 &lt; 32), so the error code is returned and
    /// *ptResult is not written.
    /// </summary>
    internal static unsafe int AddUintChecked(uint* ptResult, uint tLeft, uint tRight)
    {
        if (uint.MaxValue - tLeft < tRight)
        {
            return -2147024809;
        }
        *(int*)ptResult = (int)(tLeft + tRight);
        return 0;
    }
    /// <summary>
    /// Compares the two 16-byte values byte by byte. It stops at the first difference and returns
    /// 0; it returns 1 only when all 16 bytes match.
    /// </summary>
    internal static unsafe int IsEqualGUID(_GUID* rguid1, _GUID* rguid2)
    {
        byte* first = (byte*)rguid1;
        byte* second = (byte*)rguid2;
        for (uint index = 0; index < 16; index++)
        {
            if (first[index] != second[index])
            {
                return 0;
            }
        }
        return 1;
    }
    internal static unsafe void CopyRectangle(CRect* rect, tagRECT* lpSrcRect)
    {
        CopyRect((tagRECT*)rect, lpSrcRect);
    }
    /// <summary>
    /// Reads one of eight 4-byte slots starting at +1624 of the CDevInfo. Index 3, for example,
    /// reads +1636.
    /// </summary>
    internal static unsafe void* GetDeviceInfoSlot(CDevInfo* info, int nIndex)
    {
        int slot;
        // The unsigned cast makes negative indices huge, so only 0 through 7 pass. Any other index
        // yields null.
        if ((uint)nIndex <= 7)
        {
            slot = *(int*)(nIndex * 4 + (nint)info + 1624);
        }
        else
        {
            slot = 0;
        }
        return (void*)slot;
    }
    /// <summary>
    /// Thread entry point: lpPara must be the CVideoWndMgr to run. The thread's exit code is 0 once
    /// RunVideoWndMgrThread returns.
    /// </summary>
    internal static unsafe uint VideoWndMgrThreadProc(void* lpPara)
    {
        RunVideoWndMgrThread((CVideoWndMgr*)lpPara);
        return 0;
    }
    internal static unsafe void OnVideoIoCallback(int nIOType, sbyte* pIOData, int nIODataSize, void* pObj, uint nTag, void* param)
    {
        // Callbacks are dropped while the field at +144 is nonzero. The tag is passed to
        // SetVideoIoTag before HandleVideoIo handles the data.
        if (*(int*)((nint)param + 144) == 0)
        {
            SetVideoIoTag((CVideoWndMgr*)param, (int)nTag);
            HandleVideoIo((CVideoWndMgr*)param, nIOType, pIOData, nIODataSize, pObj, nTag);
        }
    }
    /// <summary>
    /// Stores the full-screen window number at +56. Only the value -1 re-applies the grid layout
    /// that matches the mode stored at +8.
    /// </summary>
    internal static unsafe void SetFullScreenWindowNo(CVideoWndMgr* manager, short nWndNoFullScrn)
    {
        *(short*)((nint)manager + 56) = nWndNoFullScrn;
        if (nWndNoFullScrn == -1)
        {
            // A mode not listed here leaves the layout as it was. Any window number other than -1
            // is only stored.
            switch ((CVideoWndMgr.ENUM_MODE)(*(int*)((nint)manager + 8)))
            {
                case CVideoWndMgr.ENUM_MODE.MODE_1x1:
                    LayoutMode1x1(manager);
                    break;
                case CVideoWndMgr.ENUM_MODE.MODE_4x4:
                    LayoutMode4x4(manager);
                    break;
                case CVideoWndMgr.ENUM_MODE.MODE_6x6:
                    LayoutMode6x6(manager);
                    break;
                case CVideoWndMgr.ENUM_MODE.MODE_9x9:
                    LayoutMode9x9(manager);
                    break;
                case CVideoWndMgr.ENUM_MODE.MODE_16x16:
                    LayoutMode16x16(manager);
                    break;
            }
        }
    }

    internal static unsafe void delete(void* pointer, void* place)
    {

    }

    internal static unsafe AFX_MSGMAP* GetFloatWndMessageMap(CAHFloatWnd* wnd)
    {
        return GetFloatWndThisMessageMap();
    }
    /// <summary>
    /// Selects four border widths from bits 8 to 15 of the style (dwStyle &amp; 0xFF00). The lower
    /// bits are ignored, so 0x4105 and 0x4100 both match case 16640.
    /// </summary>
    internal static unsafe void ComputeBorderWidths(CAHFloatWnd* wnd, uint dwStyle, CAHFloatWnd.BORDER_WIDTH* borderWidth)
    {
        uint style = dwStyle & 65280;
        switch (style)
        {
            case 16640:
                *(int*)borderWidth = GetSystemMetrics(32);
                *(int*)((nint)borderWidth + 4) = 1;
                *(int*)((nint)borderWidth + 8) = 2;
                *(int*)((nint)borderWidth + 12) = 0;
                break;
            case 5120:
                *(int*)borderWidth = 0;
                *(int*)((nint)borderWidth + 4) = GetSystemMetrics(32);
                *(int*)((nint)borderWidth + 8) = 2;
                *(int*)((nint)borderWidth + 12) = 0;
                break;
            case 10240:
                *(int*)borderWidth = 0;
                *(int*)((nint)borderWidth + 4) = 1;
                *(int*)((nint)borderWidth + 8) = 2;
                *(int*)((nint)borderWidth + 12) = 3;
                break;
            case 33280:
                *(int*)borderWidth = 0;
                *(int*)((nint)borderWidth + 4) = 1;
                *(int*)((nint)borderWidth + 8) = 2;
                *(int*)((nint)borderWidth + 12) = 2;
                break;
            // Any value outside the four listed cases zeroes all four widths.
            default:
                *(int*)((nint)borderWidth + 12) = 0;
                *(int*)((nint)borderWidth + 8) = 0;
                *(int*)((nint)borderWidth + 4) = 0;
                *(int*)borderWidth = 0;
                break;
        }
    }
    /// <summary>
    /// Starts an animation timer on the floating window. Setting +184 to 1 makes
    /// OnFloatWndGetMinMaxInfo shrink the minimum track size while the animation runs.
    /// </summary>
    internal static unsafe void StartAutoHideTimer(CAHFloatWnd* wnd, uint dwFlag, uint dwTime)
    {
        *(int*)((nint)wnd + 184) = 1;
        CAHFloatWnd* hwndField;
        uint stepCount, previousTimer, rectTarget;
        // Splits the duration into 50 ms steps, with a minimum of one step. dwTime 300 gives 6
        // steps; dwTime 30 gives 0, which is raised to 1.
        uint steps = dwTime / 50;
        if (1 > steps)
        {
            stepCount = 1;
        }
        else
        {
            stepCount = steps;
        }
        *(int*)((nint)wnd + 180) = (int)stepCount;
        // With dwFlag 1, the step counter at +176 starts at the last step (stepCount - 1). The
        // window rect is copied into the object referenced at +196 (at its offset 40) when that
        // field is nonzero, and timer 100 is stopped.
        if (1 == dwFlag)
        {
            *(int*)((nint)wnd + 176) = (int)stepCount - 1;
            rectTarget = (uint)(*(int*)((nint)wnd + 196));
            if (rectTarget != 0)
            {
                GetWindowRect(*(int*)((nint)wnd + 32), rectTarget + 40);
            }
            hwndField = (CAHFloatWnd*)((nint)wnd + 32);
            KillTimer(*(int*)hwndField, 100);
        }
        else
        {
            // With any other flag, timer 100 is started with a 400 ms period and the step counter
            // starts at 0.
            hwndField = (CAHFloatWnd*)((nint)wnd + 32);
            SetTimer(*(int*)hwndField, 100, 400, 0);
            *(int*)((nint)wnd + 176) = 0;
        }
        // Only one animation timer runs at a time. The id kept at +188 is killed before dwFlag
        // becomes the new id, so a second call replaces the first animation.
        previousTimer = (uint)(*(int*)((nint)wnd + 188));
        if (previousTimer != 0)
        {
            KillTimer(*(int*)hwndField, previousTimer);
        }
        *(int*)((nint)wnd + 188) = (int)dwFlag;
        // Timer id equals dwFlag, and its 50 ms period matches the step length used to compute
        // stepCount.
        SetTimer(*(int*)hwndField, dwFlag, 50, 0);
    }
    /// <summary>
    /// Runs default handling first, then stretches the window returned by GetWindow with code 5 to
    /// the full cx by cy client size. Message 133 is then sent to the window itself.
    /// </summary>
    internal static unsafe void OnFloatWndSize(CAHFloatWnd* wnd, uint nType, int cx, int cy)
    {
        CallDefaultWndProc((CWnd*)wnd);
        CWnd* child = WndFromHandle(GetWindow(*(int*)((nint)wnd + 32), 5));
        if (child != null)
        {
            MoveWnd(child, 0, 0, cx, cy, 1);
        }
        SendMessageW(*(int*)((nint)wnd + 32), 133, 0, 0);
    }
    /// <summary>
    /// Setting +212 to 1 marks the window active. UpdateHitTestState reads this flag, and
    /// OnFloatWndActivate clears it when focus goes elsewhere.
    /// </summary>
    internal static unsafe int OnFloatWndMouseActivate(CAHFloatWnd* wnd, CWnd* pDesktopWnd, uint nHitTest, uint message)
    {
        *(int*)((nint)wnd + 212) = 1;
        SendMessageW(*(int*)((nint)wnd + 32), 133, 0, 0);
        SetWndFocus((CWnd*)wnd);
        return CallDefaultWndProc((CWnd*)wnd);
    }
    /// <summary>
    /// Default handling runs before the hit code is acted on.
    /// </summary>
    internal static unsafe void OnFloatWndLButtonUp(CAHFloatWnd* wnd, uint nHitTest, CPoint point)
    {
        CallDefaultWndProc((CWnd*)wnd);
        // Releasing over hit code 23 hides the window, but only while +100 is zero, and clears the
        // hover flag at +92 that UpdateHitTestState sets.
        if (nHitTest == 23)
        {
            if (*(int*)((nint)wnd + 100) == 0)
            {
                ShowWnd((CWnd*)wnd, 0);
                *(int*)((nint)wnd + 92) = 0;
            }
        }
        else
        {
            // Releasing over hit code 22 clears the hover flag at +116 and passes the value stored
            // at +192 to RestoreAutoHideBar.
            if (nHitTest == 22)
            {
                *(int*)((nint)wnd + 116) = 0;
                RestoreAutoHideBar(*(int*)((nint)wnd + 192));
            }
        }
    }
    /// <summary>
    /// Tracks hover and pushed state for the two caption buttons (hit codes 23 and 22). It requests
    /// a repaint (message 133) only when something visible changed.
    /// </summary>
    internal static unsafe void UpdateHitTestState(CAHFloatWnd* wnd, uint nHitTest, CPoint point)
    {
        int changed = 0;
        int pinChanged, closeChanged, newClose, closePushed, newPin, pinPushed, oldPin, oldClose;
        // If the window was not already marked active, that alone forces a repaint; the flag is
        // then set to 1.
        int wasActive = *(int*)((nint)wnd + 212);
        *(int*)((nint)wnd + 212) = 1;
        if (1 != wasActive)
        {
            changed = 1;
        }
        bool overClose = nHitTest == 23;
        oldClose = *(int*)((nint)wnd + 92);
        int closeState;
        if (overClose == false)
        {
            closeState = 0;
        }
        else
        {
            closeState = 1;
        }
        newClose = closeState;
        *(int*)((nint)wnd + 92) = newClose;
        // The pushed flag is consumed: its old value is read and the field is cleared on every
        // call. A set flag forces a repaint even when the hover state is unchanged.
        closePushed = *(int*)((nint)wnd + 96);
        *(int*)((nint)wnd + 96) = 0;
        // For example, moving from the close button (old 1) to elsewhere (new 0) gives 1 ^ 0 = 1,
        // so closeChanged is 1.
        if ((newClose ^ oldClose) == 0 && closePushed == 0)
        {
            closeChanged = 0;
        }
        else
        {
            closeChanged = 1;
        }
        changed = changed | closeChanged;
        bool overPin = nHitTest == 22;
        oldPin = *(int*)((nint)wnd + 116);
        int pinState;
        if (overPin == false)
        {
            pinState = 0;
        }
        else
        {
            pinState = 1;
        }
        newPin = pinState;
        *(int*)((nint)wnd + 116) = newPin;
        pinPushed = *(int*)((nint)wnd + 120);
        *(int*)((nint)wnd + 120) = 0;
        if ((newPin ^ oldPin) == 0 && pinPushed == 0)
        {
            pinChanged = 0;
        }
        else
        {
            pinChanged = 1;
        }
        // Changes of either button, or the activation change, are merged. At most one repaint
        // message is sent per call.
        if ((pinChanged | changed) != 0)
        {
            SendMessageW(*(int*)((nint)wnd + 32), 133, 0, 0);
        }
        CallDefaultWndProc((CWnd*)wnd);
    }
    internal static unsafe void OnFloatWndActivate(CAHFloatWnd* wnd, int bShow, uint nStatus)
    {
        // Clears the active flag only when the focused window is not this one. Otherwise the flag
        // keeps the value set by the mouse handlers.
        if ((nint)WndFromHandle(GetFocus()) != (nint)wnd)
        {
            *(int*)((nint)wnd + 212) = 0;
        }
        CallDefaultWndProc((CWnd*)wnd);
    }
    /// <summary>
    /// After default handling, and while the animation flag at +184 is set, the minimum tracking
    /// size in MINMAXINFO (offsets 24 and 28) is forced to 5 by 5.
    /// </summary>
    internal static unsafe void OnFloatWndGetMinMaxInfo(CAHFloatWnd* wnd, tagMINMAXINFO* lpMMI)
    {
        CallDefaultWndProc((CWnd*)wnd);
        if (*(int*)((nint)wnd + 184) != 0)
        {
            *(int*)((nint)lpMMI + 24) = 5;
            *(int*)((nint)lpMMI + 28) = 5;
        }
    }
    /// <summary>
    /// Destroys the CString that a page item holds at +4; SelectPageIndex copies the title from
    /// this same string.
    /// </summary>
    internal static unsafe void ReleasePageItem(CPageItem* item)
    {
        DestroyString((ATL.CString*)((nint)item + 4));
    }
    /// <summary>
    /// Returns the address of the current node's data slot (+8) and advances *rPosition to the next
    /// node, stored in the node's first int. A null position throws an invalid-argument exception.
    /// </summary>
    internal static unsafe void** GetNextListPointer(CPtrList* list, __POSITION** rPosition)
    {
        CPtrList.CNode* node = (CPtrList.CNode*)(*(int*)rPosition);
        if (node == null)
        {
            AfxThrowInvalidArgException();
        }
        *(int*)rPosition = *(int*)node;
        return (void**)((nint)node + 8);
    }
    internal static unsafe void OnWndLButtonUpDefault(CWnd* wnd, uint nHitTest, CPoint point)
    {
        CallDefaultWndProc(wnd);
    }
    /// <summary>
    /// A null wrapper gives a null handle; otherwise the handle at +4 is returned.
    /// </summary>
    internal static unsafe void* GetGdiObjectHandle(CGdiObject* gdiObject)
    {
        int handle;
        if (gdiObject == null)
        {
            handle = 0;
        }
        else
        {
            handle = *(int*)((nint)gdiObject + 4);
        }
        return (void*)handle;
    }

    internal static unsafe AFX_MSGMAP* GetDockPageBarMessageMap(CDockPageBar* bar)
    {
        return GetDockPageBarThisMessageMap();
    }
    internal static unsafe void OnDockPageBarIdle(CDockPageBar* bar)
    {
    }
    /// <summary>
    /// Unlike the floating window's handler, this one acts on the hit code before default handling.
    /// It sends message 133 only if the handle still passes IsWindow afterwards.
    /// </summary>
    internal static unsafe void OnDockPageBarLButtonUp(CDockPageBar* bar, uint nHitTest, CPoint point)
    {
        // Hit code 23 hides the bar through ShowControlBar on the frame stored at +140, unless
        // +396 is nonzero.
        if (nHitTest == 23)
        {
            if (*(int*)((nint)bar + 396) == 0)
            {
                ShowControlBar(*(int*)((nint)bar + 140), (CControlBar*)bar, 0, 0);
            }
        }
        else
        {
            if (nHitTest == 22)
            {
                AutoHideDockPageBar(bar);
            }
        }
        CallDefaultWndProc((CWnd*)bar);
        if (IsWindow(*(int*)((nint)bar + 32)) != 0)
        {
            SendMessageW(*(int*)((nint)bar + 32), 133, 0, 0);
        }
    }
    /// <summary>
    /// Reports 1 when the cached parent id at +240 is one of the four dock-bar ids, and 0
    /// otherwise. OnSizingBarWindowPosChanging keeps that cache up to date.
    /// </summary>
    internal static unsafe int IsPageBarDocked(CDockPageBar* bar)
    {
        uint dockBarId = (uint)(*(int*)((nint)bar + 240));
        switch (dockBarId)
        {
            case 59419:
                break;
            case 59422:
                break;
            case 59420:
                break;
            case 59421:
                break;
            default:
                return 0;
        }
        return 1;
    }
    /// <summary>
    /// Selecting the index that is already current (+308) does nothing.
    /// </summary>
    internal static unsafe void SelectPageIndex(CDockPageBar* bar, int nIndex)
    {
        if (nIndex != *(int*)((nint)bar + 308))
        {
            CDockPageBar* titleField;
            CPageItem* item;
            // Looks up the page in the list at +252. A missing position or a null item leaves the
            // selection, the title and the window untouched.
            __POSITION* position = FindListIndex((CPtrList*)((nint)bar + 252), nIndex);
            if (position != null)
            {
                item = (CPageItem*)*(int*)((nint)position + 8);
                if (item != null)
                {
                    *(int*)((nint)bar + 308) = nIndex;
                    // The item's title is copied into the bar's own string at +332 before it
                    // becomes the window text. A repaint of the non-client area and the client
                    // area follows.
                    titleField = (CDockPageBar*)((nint)bar + 332);
                    AssignString((ATL.CString*)titleField, (ATL.CString*)((nint)item + 4));
                    SetWndText((CWnd*)bar, GetStringData((ATL.CString*)titleField));
                    SendMessageW(*(int*)((nint)bar + 32), 133, 0, 0);
                    InvalidateRect(*(int*)((nint)bar + 32), 0, 1);
                }
            }
        }
    }

    internal static unsafe AFX_MSGMAP* GetMyDockPageBarMessageMap(CMyDockPageBar* bar)
    {
        return GetMyDockPageBarThisMessageMap();
    }
    /// <summary>
    /// Maps the base result to 0 on success: ~(-1) is 0. A base failure (-1) is passed through
    /// unchanged.
    /// </summary>
    internal static unsafe int OnMyDockPageBarCreate(CMyDockPageBar* bar, tagCREATESTRUCTW* lpCreateStruct)
    {
        int result = -1;
        if (OnDockPageBarCreate((CDockPageBar*)bar, lpCreateStruct) != -1)
        {
            result = ~result;
        }
        return result;
    }
    internal static unsafe CRuntimeClass* GetPageBarRuntimeClass()
    {
        return GetDockPageBarClass();
    }

    internal static unsafe AFX_MSGMAP* GetSizingBarMessageMap(CSizingControlBar* bar)
    {
        return GetSizingBarThisMessageMap();
    }
    internal static unsafe int OnSizingBarCreate(CSizingControlBar* bar, tagCREATESTRUCTW* lpCreateStruct)
    {
        if (ControlBarOnCreate((CControlBar*)bar, lpCreateStruct) == -1)
        {
            return -1;
        }
        // The field at +236 is zeroed before the query, so it stays 0 if SystemParametersInfoW
        // does not write it. OnSizingBarSettingChange refreshes it the same way.
        CSizingControlBar* dragFullField = (CSizingControlBar*)((nint)bar + 236);
        *(int*)dragFullField = 0;
        SystemParametersInfoW(38, 0, (void*)dragFullField, 0);
        return 0;
    }
    /// <summary>
    /// The default handler's result is always returned. The dock-id test only decides the extra
    /// work done for floating bars.
    /// </summary>
    internal static unsafe int OnSizingBarSetText(CSizingControlBar* bar, uint wParam, int lParam)
    {
        int result = CallDefaultWndProc((CWnd*)bar);
        uint dockBarId = (uint)(*(int*)((nint)bar + 240));
        switch (dockBarId)
        {
            case 59419:
                break;
            case 59422:
                break;
            case 59420:
                break;
            case 59421:
                break;
            default:
                // Only bars outside the four dock ids reach this branch, and only when the parent
                // frame is the floating mini-frame. Bits 12 are then ORed into the frame field at +228.
                if (IsKindOf((CObject*)GetParentFrame((CWnd*)bar), GetMiniDockFrameWndRuntimeClass()) != 0)
                {
                    // The new text is also applied to the window whose handle is stored at +144.
                    SetWndText(*(int*)((nint)bar + 144), lParam);
                    CFrameWnd* frame = GetParentFrame((CWnd*)bar);
                    *(int*)((nint)frame + 228) = *(int*)((nint)frame + 228) | 12;
                }
                break;
        }
        return result;
    }
    /// <summary>
    /// The inverse of IsPageBarDocked: it returns 1 for every cached id outside the four dock-bar
    /// ids, including 0 before any position change has run.
    /// </summary>
    internal static unsafe int IsFloatingStyle(CSizingControlBar* bar)
    {
        uint dockBarId = (uint)(*(int*)((nint)bar + 240));
        switch (dockBarId)
        {
            case 59419:
            case 59422:
            case 59420:
            case 59421:
                return 0;
        }
        return 1;
    }
    /// <summary>
    /// Returns 1 only for ids 59419 and 59422; the other two dock ids give 0.
    /// </summary>
    internal static unsafe int IsHorizontalDockStyle(CSizingControlBar* bar)
    {
        uint dockBarId = (uint)(*(int*)((nint)bar + 240));
        switch (dockBarId)
        {
            case 59419:
            case 59422:
                return 1;
        }
        return 0;
    }
    /// <summary>
    /// The mode at +156 chooses which id pair counts. For mode 10 or 11, only 59419 and 59422
    /// return 1; for any other mode, only 59420 and 59421 return 1.
    /// </summary>
    internal static unsafe int IsDockedVertically(CSizingControlBar* bar)
    {
        uint dockBarId;
        uint mode = (uint)(*(int*)((nint)bar + 156));
        if (mode == 10 || mode == 11)
        {
            dockBarId = (uint)(*(int*)((nint)bar + 240));
            switch (dockBarId)
            {
                case 59419:
                case 59422:
                    return 1;
            }
            return 0;
        }
        dockBarId = (uint)(*(int*)((nint)bar + 240));
        switch (dockBarId)
        {
            case 59420:
            case 59421:
                return 1;
        }
        return 0;
    }
    internal static unsafe void FreePointerArray(PointerArray* array)
    {
        DestroyPtrArray((CPtrArray*)array);
    }
    /// <summary>
    /// Bit 32 is ORed into the WINDOWPOS flags (offset 24) before the base handler sees them.
    /// </summary>
    internal static unsafe void OnSizingBarWindowPosChanging(CSizingControlBar* bar, tagWINDOWPOS* lpwndpos)
    {
        *(int*)((nint)lpwndpos + 24) = *(int*)((nint)lpwndpos + 24) | 32;
        ControlBarOnWindowPosChanging((CControlBar*)bar, lpwndpos);
        // The parent's id is cached at +240 after the base handler runs. IsFloatingStyle,
        // IsHorizontalDockStyle, IsDockedVertically and OnSizingBarSetText all read that cache.
        int dockBarId = GetWndCtrlId(WndFromHandle(GetParent(*(int*)((nint)bar + 32))));
        *(int*)((nint)bar + 240) = dockBarId;
        switch (dockBarId)
        {
            case 59419:
            case 59422:
            case 59420:
            case 59421:
                // For a docked bar whose flags carry bit 64, +228 is set to 1. Nothing here clears
                // it again.
                if ((*(int*)((nint)lpwndpos + 24) & 64) != 0)
                {
                    *(int*)((nint)bar + 228) = 1;
                }
                break;
        }
    }
    internal static unsafe void OnSizingBarDraw(CSizingControlBar* bar, CDC* pDC, CRect rcClient)
    {
    }
    /// <summary>
    /// Base handling runs first, then the field at +236 is zeroed and queried again so it follows
    /// the changed system setting.
    /// </summary>
    internal static unsafe void OnSizingBarSettingChange(CSizingControlBar* bar, uint uFlags, char* lpszSection)
    {
        WndOnSettingChange((CWnd*)bar, uFlags, lpszSection);
        CSizingControlBar* dragFullField = (CSizingControlBar*)((nint)bar + 236);
        *(int*)dragFullField = 0;
        SystemParametersInfoW(38, 0, (void*)dragFullField, 0);
    }
    /// <summary>
    /// The child is resized to fill the bar only while bit 32 is set in the style word at +152.
    /// </summary>
    internal static unsafe void OnSizingBarSize(CSizingControlBar* bar, uint nType, int cx, int cy)
    {
        if ((*(int*)((nint)bar + 152) & 32) != 0)
        {
            CWnd* child = WndFromHandle(GetWindow(*(int*)((nint)bar + 32), 5));
            if (child != null)
            {
                MoveWnd(child, 0, 0, cx, cy, 1);
            }
        }
    }
    internal static unsafe void OnSizingBarIdle(CSizingControlBar* bar)
    {
    }
    internal static unsafe void OnSizingBarUpdateCommand(CSizingControlBar* bar, CFrameWnd* pTarget, int bDisableIfNoHndler)
    {
    }

    /// <summary>
    /// Bounds-checks against the element count at +8 and returns the address of the 4-byte element
    /// inside the buffer at +4. An index outside 0 to count-1 throws an invalid-argument exception.
    /// </summary>
    internal static unsafe CSizingControlBar** GetPointerArrayItemRef(PointerArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8))
        {
            return (CSizingControlBar**)(nIndex * 4 + *(int*)((nint)array + 4));
        }
        AfxThrowInvalidArgException();
        return null;
    }
    /// <summary>
    /// Registers DestroyMenuHandles to run at process exit.
    /// </summary>
    internal static unsafe void RegisterExitHandler()
    {
        _atexit_m((delegate*<void>)(&DestroyMenuHandles));
    }
    /// <summary>
    /// Caches IsShellType once. GetShellTypeCategory, IsSpecialShellWithoutFlag and DrawMenuItem
    /// all read this cached value, so this must run before they do.
    /// </summary>
    internal static void InitShellType()
    {
        Module1.shellType = IsShellType();
    }
    internal static unsafe void FreeManagedPointerArray(ManagedPointerArray* array)
    {
        DestroyPtrArray((CPtrArray*)array);
    }
    internal static unsafe CRuntimeClass* GetBCMenuRuntimeClass()
    {
        return GetMenuRuntimeClass();
    }
    internal static unsafe void FreeMenuDataArray(MenuDataArray* array)
    {
        DestroyPtrArray((CPtrArray*)array);
    }
    /// <summary>
    /// Shell types with a numeric value below 2 map to category 0; all others map to category 1.
    /// </summary>
    internal static int GetShellTypeCategory()
    {
        int category;
        if ((int)shellType < 2)
        {
            category = 0;
        }
        else
        {
            category = 1;
        }
        return category;
    }
    /// <summary>
    /// Returns 1 only on WinXP when IsClassicLook returns 0.
    /// </summary>
    internal static int IsSpecialShellWithoutFlag()
    {
        if (shellType == Win32Type.WinXP)
        {
            int result;
            if (IsClassicLook() == 0)
            {
                result = 1;
            }
            else
            {
                result = 0;
            }
            return result;
        }
        return 0;
    }
    /// <summary>
    /// Replaces the menu item's text pointer, stored in the first int of the data, with a fresh
    /// heap copy of szWideString. Null input leaves the pointer at 0.
    /// </summary>
    internal static unsafe void SetMenuDataText(BCMenuData* data, char* szWideString)
    {
        // The previous text pointer goes to DeleteArray before it is overwritten.
        DeleteArray(*(int*)data);
        if (szWideString != null)
        {
            // Scans for the terminator two bytes at a time; for an empty string, end stays equal
            // to szWideString.
            char* end = szWideString;
            if (*(short*)szWideString != 0)
            {
                do
                {
                    end = (char*)((nint)end + 2);
                }
                while (*(short*)end != 0);
            }
            void* dest;
            char* source;
            void* buffer;
            short ch;
            // For a string of L characters this yields 2L + 2, which is then doubled. For "Ab" (L
            // = 2): charCount is 6 and NewArray receives 12 bytes.
            uint charCount = (uint)(int)(((((nint)end - (nint)szWideString) >> 1) * 2) + 2);
            uint byteCount;
            // Values above 2147483647 would wrap when shifted left, so they saturate at
            // uint.MaxValue instead.
            if (charCount <= 2147483647u)
            {
                byteCount = charCount << 1;
            }
            else
            {
                byteCount = uint.MaxValue;
            }
            // The pointer is stored even when NewArray returns null, and in that case no copy is
            // made.
            buffer = NewArray(byteCount);
            *(int*)data = (int)buffer;
            if (buffer != null)
            {
                source = szWideString;
                dest = buffer;
                // Copies 16-bit units up to and including the terminator. "Ab" therefore writes 3
                // units (6 bytes).
                do
                {
                    ch = *(short*)source;
                    *(short*)dest = ch;
                    source = (char*)((nint)source + 2);
                    dest = (void*)((nint)dest + 2);
                }
                while (ch != 0);
            }
        }
        else
        {
            *(int*)data = 0;
        }
    }
    internal static unsafe void DrawMenuItem(BCMenu* menu, tagDRAWITEMSTRUCT* drawItem)
    {
        // Palette devices (RASTERCAPS with RC_PALETTE) always use DrawMenuItem3D. Otherwise
        // xpDrawMode decides on WinXP when IsClassicLook returns 0, and drawMode decides everywhere
        // else.
        if ((GetDeviceCaps(*(int*)((nint)DcFromHandle(*(int*)((nint)drawItem + 24)) + 8), 38) & 256) != 0)
        {
            DrawMenuItem3D(menu, drawItem);
        }
        else if (shellType == Win32Type.WinXP && IsClassicLook() == 0)
        {
            if (xpDrawMode == 1)
            {
                DrawMenuItemFlat(menu, drawItem);
            }
            else
            {
                DrawMenuItem3D(menu, drawItem);
            }
        }
        else if (drawMode == 1)
        {
            DrawMenuItemFlat(menu, drawItem);
        }
        else
        {
            DrawMenuItem3D(menu, drawItem);
        }
    }
    /// <summary>
    /// Blends each byte of a color toward 255 by factor. Red is the low byte, green the next, and
    /// blue the third; the top byte of the result is 0. Factor 0.5 turns black 0x000000 into
    /// 0x7F7F7F (127.5 truncated to 127). A factor outside (0, 1] returns col unchanged.
    /// </summary>
    internal static uint ScaleColorBrightness(uint col, double factor)
    {
        if (factor > 0d && factor <= 1d)
        {
            byte blue, green;
            byte red = (byte)col;
            green = (byte)((uint)(ushort)col >> 8);
            blue = (byte)(col >> 16);
            col = (((uint)((255d - (double)blue) * factor + (double)blue) & 255u) << 8 | ((uint)((255d - (double)green) * factor + (double)green) & 255u)) << 8 | ((uint)((255d - (double)red) * factor + (double)red) & 255u);
        }
        return col;
    }
    /// <summary>
    /// Builds a 40-byte menu data record and sets its text, flags (+20) and id (+24), then modifies
    /// the menu item at pos and returns the record.
    /// </summary>
    internal static unsafe BCMenuData* ModifyMenuItemWithData(BCMenu* menu, uint pos, uint nFlags, uint nID, ATL.CString* @string)
    {
        BCMenuData* allocated = (BCMenuData*)@new(40);
        bool constructed = false;
        BCMenuData* data;
        try
        {
            if (allocated != null)
            {
                *(int*)((nint)allocated + 16) = -1;
                *(int*)((nint)allocated + 4) = -1;
                *(int*)((nint)allocated + 32) = 0;
                *(int*)((nint)allocated + 36) = 0;
                *(int*)((nint)allocated + 20) = 0;
                *(int*)((nint)allocated + 24) = 0;
                *(int*)((nint)allocated + 28) = 0;
                *(int*)allocated = 0;
                *(int*)((nint)allocated + 8) = -1;
                *(int*)((nint)allocated + 12) = 0;
                data = allocated;
            }
            else
            {
                data = null;
            }
            constructed = true;
        }
        finally
        {
            // The fresh allocation is released only if the field setup did not complete; after
            // that the record belongs to the code below.
            if (!constructed)
            {
                delete((void*)allocated);
            }
        }
        *(int*)((nint)data + 16) = -1;
        *(int*)((nint)data + 4) = -1;
        SetMenuDataText(data, GetStringData(@string));
        *(int*)((nint)data + 20) = (int)nFlags;
        *(int*)((nint)data + 24) = (int)nID;
        // The record is handed to ModifyMenuW as item data only when flag bit 256 is set.
        // Otherwise 0 is passed, though the record is still returned.
        if ((nFlags & 256u) != 0)
        {
            ModifyMenuW(*(int*)((nint)menu + 4), pos, nFlags, nID, (char*)data);
        }
        else
        {
            ModifyMenuW(*(int*)((nint)menu + 4), pos, nFlags, nID, 0);
        }
        return data;
    }
    internal static unsafe int LoadMenuResource(BCMenu* menu, int nResource)
    {
        return LoadBCMenu(menu, (ushort)nResource);
    }
    internal static unsafe void FreeObjectPointerArray(ObjectPointerArray* array)
    {
        DestroyPtrArray((CPtrArray*)array);
    }
    /// <summary>
    /// Returns the palette color count rather than the bit depth. A nonzero colors-used field (+32)
    /// wins, truncated to 16 bits. Otherwise 1 bit gives 2, 4 bits give 16, 8 bits give 256, and
    /// any other depth gives 0.
    /// </summary>
    internal static unsafe ushort GetBitmapBitCount(tagBITMAPINFOHEADER* lpBitmap)
    {
        int bitCount;
        uint colorsUsed = (uint)(*(int*)((nint)lpBitmap + 32));
        if (colorsUsed != 0)
        {
            return (ushort)colorsUsed;
        }
        bitCount = *(ushort*)((nint)lpBitmap + 14);
        switch (bitCount)
        {
            case 1:
                return 2;
            case 4:
                return 16;
        }
        ushort colors;
        if (bitCount == 8)
        {
            colors = 256;
        }
        else
        {
            colors = 0;
        }
        return colors;
    }
    /// <summary>
    /// Loads a type-2 resource only if its color count is exactly 16, and returns null on every
    /// failure.
    /// </summary>
    internal static unsafe HBITMAP__* LoadSixteenBitBitmap(int nResourceId)
    {
        HRSRC__* resource;
        HINSTANCE__* instance;
        void* resourceData;
        ushort resourceId = (ushort)nResourceId;
        // The module chosen by AfxFindResourceHandle is tried first. If the resource is not found
        // there, the search falls back to the null module, and that null handle is used for
        // loading.
        instance = AfxFindResourceHandle(resourceId, 2);
        resource = FindResourceW(instance, resourceId, 2);
        if (resource == null)
        {
            instance = null;
            resource = FindResourceW(null, resourceId, 2);
            if (resource == null)
            {
                return null;
            }
        }
        resourceData = LoadResource(instance, resource);
        if (resourceData == null)
        {
            return null;
        }
        tagBITMAPINFOHEADER* header = (tagBITMAPINFOHEADER*)LockResource(resourceData);
        if (header == null)
        {
            return null;
        }
        ushort colors = GetBitmapBitCount(header);
        // The locked header is only needed for the color count, so the resource is freed before
        // the final load.
        FreeResource(resourceData);
        if (colors != 16)
        {
            return null;
        }
        return AfxLoadSysColorBitmap(instance, resource, 0);
    }
    internal static unsafe CMenu* GetSubMenuAt(BCMenu* menu, int nPos)
    {
        return MenuFromHandle(GetSubMenu(*(int*)((nint)menu + 4), nPos));
    }
    /// <summary>
    /// Same bounds rule as GetPointerArrayItemRef: count at +8, buffer at +4, 4-byte slots, and an
    /// invalid index throws.
    /// </summary>
    internal static unsafe BCMenuData** GetMenuDataRefAt(MenuDataArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8))
        {
            return (BCMenuData**)(nIndex * 4 + *(int*)((nint)array + 4));
        }
        AfxThrowInvalidArgException();
        return null;
    }
    internal static unsafe int* GetIntRefAt(IntArray* array, int nIndex)
    {
        if (nIndex >= 0 && nIndex < *(int*)((nint)array + 8))
        {
            return (int*)(nIndex * 4 + *(int*)((nint)array + 4));
        }
        AfxThrowInvalidArgException();
        return null;
    }
    /// <summary>
    /// Bit 1 of the archive flags at +24 selects the direction: clear means store and set means
    /// load. When storing, the count is written first; when loading, it is read and the array
    /// resized before the elements are read into the buffer, so the two sides stay in the same
    /// order.
    /// </summary>
    internal static unsafe void SerializeIntArray(IntArray* array, CArchive* archive)
    {
        if ((*(int*)((nint)archive + 24) & 1) == 0)
        {
            WriteCount(archive, (uint)(*(int*)((nint)array + 8)));
        }
        else
        {
            uint count = ReadCount(archive);
            SetSize(array, (int)count, -1);
        }
        SerializeIntElements(archive, (int*)*(int*)((nint)array + 4), *(int*)((nint)array + 8));
    }
    /// <summary>
    /// Removes nCount elements starting at nIndex by shifting the tail down. The freed trailing
    /// slots keep their old values. For example, with size 10, index 2 and count 3: end is 5, 5
    /// elements (20 bytes) move from index 5 to index 2, and size becomes 7.
    /// </summary>
    internal static unsafe void RemoveElementRange(ElementArray* array, int nIndex, int nCount)
    {
        int end = nIndex + nCount;
        if (nIndex >= 0 && nCount >= 0)
        {
            int data;
            uint moveBytes;
            int moveCount;
            int size = *(int*)((nint)array + 8);
            // The end >= nIndex and end >= nCount tests reject sums that wrapped past
            // int.MaxValue. Every rejected range throws an invalid-argument exception.
            if (end <= size && end >= nIndex && end >= nCount)
            {
                moveCount = size - end;
                if (moveCount != 0)
                {
                    moveBytes = (uint)(moveCount * 4);
                    data = *(int*)((nint)array + 4);
                    CopyMemorySafe((void*)(nIndex * 4 + data), moveBytes, (void*)(end * 4 + data), moveBytes);
                }
                *(int*)((nint)array + 8) = *(int*)((nint)array + 8) - nCount;
                return;
            }
        }
        AfxThrowInvalidArgException();
    }
    internal static unsafe void SerializeElementArray(ElementArray* array, CArchive* archive)
    {
        if ((*(int*)((nint)archive + 24) & 1) == 0)
        {
            WriteCount(archive, (uint)(*(int*)((nint)array + 8)));
        }
        else
        {
            uint count = ReadCount(archive);
            SetSize(array, (int)count, -1);
        }
        SerializeIntElements(archive, (int*)*(int*)((nint)array + 4), *(int*)((nint)array + 8));
    }
    /// <summary>
    /// A nonzero count with a null buffer throws; a zero count with a null buffer is accepted.
    /// Elements are transferred raw, 4 bytes each.
    /// </summary>
    internal static unsafe void SerializeIntElements(CArchive* ar, int* pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }
        uint remaining, chunk;
        int* cursor;
        if ((*(int*)((nint)ar + 24) & 1) == 0)
        {
            remaining = (uint)nCount;
            cursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    // Chunks are capped at 536870911 elements so that chunk * 4 (2147483644) fits
                    // in 32 bits. For example, 600000000 elements go out as 536870911 and then
                    // 63129089.
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    ArchiveWrite(ar, (void*)cursor, chunk * 4u);
                    remaining = remaining - chunk;
                    cursor = (int*)((int)(chunk * 4u) + (nint)cursor);
                }
                while (remaining > 0u);
            }
        }
        else
        {
            remaining = (uint)nCount;
            cursor = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    if (remaining < 536870911u)
                    {
                        chunk = remaining;
                    }
                    else
                    {
                        chunk = 536870911u;
                    }
                    uint chunkBytes = chunk * 4u;
                    // On load, a read shorter than the chunk throws an archive exception with code
                    // 3. Elements read before that stay in the buffer.
                    if (ArchiveRead(ar, (void*)cursor, chunkBytes) != chunkBytes)
                    {
                        AfxThrowArchiveException(3, 0);
                        return;
                    }
                    remaining = remaining - chunk;
                    cursor = (int*)((int)(chunk * 4u) + (nint)cursor);
                }
                while (remaining > 0u);
            }
        }
    }
    /// <summary>
    /// Maps memcpy_s results to exceptions: 0 and 80 return normally, 12 throws a memory exception,
    /// and any other code throws an invalid-argument exception.
    /// </summary>
    internal static unsafe void CopyMemorySecure(void* _S1, uint _S1max, void* _S2, uint _N)
    {
        switch (memcpy_s(_S1, _S1max, _S2, _N))
        {
            case 0:
            case 80:
                break;
            case 12:
                AfxThrowMemoryException();
                AfxThrowInvalidArgException();
                break;
            default:
                AfxThrowInvalidArgException();
                break;
        }
    }
}
