internal unsafe partial class Module1 {
    /// <summary>
    /// Copies _N bytes from _S2 into _S1 through memmove_s, with _S1max as the destination
    /// capacity, then turns the status into an exception. Codes 0 and 80 return normally, code 12
    /// throws the memory exception, and every other code, 22 and 34 included, throws the
    /// invalid-argument exception.
    /// </summary>
    internal unsafe static void CopyMemorySafe(void* _S1, uint _S1max, void* _S2, uint _N) {
        switch (memmove_s(_S1, _S1max, _S2, _N)) {
            case 0:
            case 80:
                break;
            case 12:
                AfxThrowMemoryException();
                break;
            case 22:
            case 34:
                AfxThrowInvalidArgException();
                break;
            default:
                AfxThrowInvalidArgException();
                break;
        }
    }

    /// <summary>
    /// Reads the background mode from the attribute DC handle, not from m_hDC.
    /// </summary>
    internal unsafe static int ReadBkMode(CDC* dc) {
        return GetBkMode(dc->m_hAttribDC);
    }

    /// <summary>
    /// Returns null for a null bitmap pointer and otherwise the raw handle stored in m_hObject,
    /// without checking that handle.
    /// </summary>
    internal unsafe static HBITMAP__* GetBitmapHandle(CBitmap* bitmap) {
        HBITMAP__* result;
        if (bitmap == null) {
            result = (HBITMAP__*)0;
        }
        else {
            result = (HBITMAP__*)bitmap->m_hObject;
        }
        return result;
    }

    internal unsafe static void SetRectangle(CRect* rect, int x1, int y1, int x2, int y2) {
        // Casts the CRect straight to tagRECT, so it relies on CRect holding the same four ints;
        // the coordinates are stored as given and are not reordered.
        SetRect((tagRECT*)rect, x1, y1, x2, y2);
    }

    internal unsafe static AFX_MSGMAP* GetMessageMap(CButtonST* button) {
        // The button argument is not used, so every button shares the message map returned by
        // GetButtonSTThisMessageMap.
        return GetButtonSTThisMessageMap();
    }
    
    internal unsafe static void InitButtonStyle(CButtonST* button) {
        uint typeStyle; uint style;
        // Only the low 16 bits of the window style are kept, and the low 5 of those give the
        // button type. The type is read before ModifyWndStyle is called, so it reflects the style
        // the control was created with.
        style = (uint)GetWindowLongW(button->m_hWnd, -16) & 0x0000FFFF;
        typeStyle = style & 0x0000001F;
        button->m_nTypeStyle = typeStyle;
        // The test is on the full 16-bit style, so any type value with the 2 bit set counts as a
        // check box. For example, style 0x0003 gives typeStyle 3 and m_bIsCheckBox 1.
        if ((style & 2) != 0) {
            button->m_bIsCheckBox = 1;
        }
        // A type of 1 is recorded in m_bIsDefault and then stored as type 0, so later code sees a
        // plain type together with the default flag.
        if (typeStyle == 1) {
            button->m_bIsDefault = 1;
            button->m_nTypeStyle = 0;
        }
        // Clears the low 5 type bits and puts 0x0B in their place; the last argument goes to
        // ModifyWndStyle unchanged.
        ModifyWndStyle((CWnd*)button, 0x0000001F, 0x0000000B, 0x00000020);
        ButtonPreSubclassWindow((CWnd*)button);
        return;
    }
        
    internal unsafe static uint OnGetDlgCode(CButtonST* button) {
        uint style;
        style = (uint)CallDefaultWndProc((CWnd*)button);
        // Adds 16 for a default button and 32 otherwise to whatever CallDefaultWndProc returns. For
        // example, 0x4 on a default button gives 0x14.
        return (button->m_bIsDefault != 0 ? 16u : 32u) | style;
    }

    internal unsafe static HBRUSH__* GetBackgroundBrush(CButtonST* button, CDC* pDC, uint nCtlColor) {
        // The same stock object is returned for every DC and control color, and the arguments are
        // not used.
        return (HBRUSH__*)GetStockObject(5);
    }

    internal unsafe static void InitColors(CButtonST* button) {
        // Runs the base system-color handler and then drops the cached mask DC and mask bitmap.
        // All three back/fore pairs get the same two system colors, and the whole control is
        // repainted with erase.
        ButtonOnSysColorChange((CWnd*)button);
        DeleteDc(&button->m_MaskDC);
        DeleteGdiObject((CGdiObject*)&button->m_bitmapMask);
        button->m_crBack1 = GetSysColor(15);
        button->m_crFore1 = GetSysColor(18);
        button->m_crBack2 = GetSysColor(15);
        button->m_crFore2 = GetSysColor(18);
        button->m_crBack3 = GetSysColor(15);
        button->m_crFore3 = GetSysColor(18);
        InvalidateRect(button->m_hWnd, null, 1);
    }

    internal unsafe static int OnSetCheck(CButtonST* button, uint wParam, int lParam) {
        // Unsigned wrap makes this true only for wParam 1 or 2. A wParam of 0 becomes 0xFFFFFFFF
        // and takes the else branch. The check is kept only for check boxes.
        if (wParam - 1U < 2) {
            if (button->m_bIsCheckBox != 0) {
                button->m_nCheck = 1;
                InvalidateRect(button->m_hWnd, null, 1);
            }
        }
        else {
            if (button->m_bIsCheckBox != 0) {
                button->m_nCheck = 0;
                InvalidateRect(button->m_hWnd, null, 1);
            }
        }
        // Returns 0 in every case. Buttons that are not check boxes ignore the message and are not
        // repainted.
        return 0;
    }

    internal unsafe static int OnGetCheck(CButtonST* button, uint wParam, int lParam) {
        // Returns the stored state, which OnSetCheck only ever sets to 0 or 1.
        return button->m_nCheck;
    }

    internal unsafe static int HandleMenuChar(CButtonST* button, uint nChar, uint nFlags, CMenu* pMenu) {
        int result;
        // Menus accepted by IsBCMenu get their shortcut lookup from FindKeyboardShortcut, and all
        // others go to the default window procedure.
        if (IsBCMenu(pMenu) != 0) {
            result = FindKeyboardShortcut(nChar, nFlags, pMenu);
        }
        else {
            result = CallDefaultWndProc((CWnd*)button);
        }
        return result;
    }

    internal unsafe static void HandleEnableChange(CButtonST* button, int bEnable) {
        // Default handling runs first, and focus moves away only when the button is being
        // disabled.
        CallDefaultWndProc((CWnd*)button);
        if (bEnable == 0) {
            CWnd* pWndParent;
            CWnd* pWndNext;
            HWND__* hwndWnd;
            pWndParent = WndFromHandle(GetParent(button->m_hWnd));
            hwndWnd = (HWND__*)button->m_hWnd;
            // Focus goes to the next tab stop after this button within its parent. When there is
            // none, the parent itself takes focus.
            pWndNext = WndFromHandle(GetNextDlgTabItem(pWndParent->m_hWnd, hwndWnd, 0));
            if (pWndNext != null) {
                SetWndFocus(pWndNext);
            }
            else {
                SetWndFocus(WndFromHandle(GetParent(button->m_hWnd)));
            }
            // Clears the hover flag so that a disabled default button is not left drawn as
            // hovered.
            if (button->m_bDefault != 0 && button->m_bMouseOnButton != 0) {
                button->m_bMouseOnButton = 0;
                InvalidateRect(button->m_hWnd, null, 1);
            }
        }
        return;
    }

    internal unsafe static void OnSetFocusReset(CButtonST* button, CWnd* pNewWnd) {
        CallDefaultWndProc((CWnd*)button);
        // This is the same reset that the capture-lost and timer handlers use. After default
        // handling, a button with m_bDefault set drops a stale m_bMouseOnButton and is repainted.
        if (button->m_bDefault != 0 && button->m_bMouseOnButton != 0) {
            button->m_bMouseOnButton = 0;
            InvalidateRect(button->m_hWnd, null, 1);
        }
        return;
    }

    internal unsafe static void OnActivateReset(CButtonST* button, uint nState, CWnd* pWndOther, int bMinimized) {
        CallDefaultWndProc((CWnd*)button);
        // Only nState 0 resets the hover flag; any other activation state leaves it as it is.
        if (nState == 0 && button->m_bDefault != 0 && button->m_bMouseOnButton != 0) {
            button->m_bMouseOnButton = 0;
            InvalidateRect(button->m_hWnd, null, 1);
        }
        return;
    }

    internal unsafe static void OnCaptureLostReset(CButtonST* button) {
        CallDefaultWndProc((CWnd*)button);
        if (button->m_bDefault != 0 && button->m_bMouseOnButton != 0) {
            button->m_bMouseOnButton = 0;
            InvalidateRect(button->m_hWnd, null, 1);
        }
        return;
    }

    internal unsafe static int OnSetCursorOverride(CButtonST* button, CWnd* pWnd, uint nHitTest, uint message) {
        uint hCursor;
        hCursor = (uint)button->m_hCursor;
        if (hCursor != 0) {
            SetCursor(hCursor);
            // Returning 1 tells the framework the cursor is set. Without a custom cursor, the
            // handling is left to CallDefaultWndProc.
            return 1;
        }
        return CallDefaultWndProc((CWnd*)button);
    }

    internal unsafe static int OnTimerClear(CButtonST* button, uint wParam, int lParam) {
        // Unlike the other reset handlers, this one skips the default window procedure and always
        // returns 0.
        if (button->m_bDefault != 0 && button->m_bMouseOnButton != 0) {
            button->m_bMouseOnButton = 0;
            InvalidateRect(button->m_hWnd, null, 1);
        }
        return 0;
    }

    internal unsafe static HBITMAP__* CreateTransparentBitmap(CButtonST* button, HBITMAP__* hSourceBitmap, uint dwWidth, uint dwHeight, uint crTransColor) {
        uint crTextColor;
        HDC__* hMainDC;
        HDC__* hMaskDC;
        HBITMAP__* hOldMaskBitmap;
        HBITMAP__* hMonoBitmap;
        uint crOldBackColor;
        HBITMAP__* hOldMainBitmap;
        
        // The mask is 1 plane at 1 bit per pixel, and its size comes from dwWidth and dwHeight
        // rather than from the source bitmap. If it cannot be created, null is returned and no DC
        // is made.
        hMonoBitmap = CreateBitmap((int)dwWidth, (int)dwHeight, 1, 1, (void*)0);
        if (hMonoBitmap == (HBITMAP__*)0) {
            return (HBITMAP__*)0;
        }
        hMainDC = CreateCompatibleDC((HDC__*)0);
        hMaskDC = CreateCompatibleDC((HDC__*)0);
        hOldMainBitmap = (HBITMAP__*)SelectObject(hMainDC, hSourceBitmap);
        hOldMaskBitmap = (HBITMAP__*)SelectObject(hMaskDC, hMonoBitmap);
        // In a color-to-monochrome copy, pixels equal to the source DC's background color become
        // white and all others black, so pixels of crTransColor are marked white in the mask.
        crOldBackColor = SetBkColor(hMainDC, crTransColor);
        BitBlt(hMaskDC, 0, 0, (int)dwWidth, (int)dwHeight, hMainDC, 0, 0, 0x00CC0020);
        // With text white and background black, the mask-to-color copy below turns mask white into
        // white and mask black into black before combining it with the source, which blanks the
        // transparent pixels in hSourceBitmap.
        crTextColor = SetTextColor(hMainDC, 0x00FFFFFF);
        SetBkColor(hMainDC, 0x00000000);
        BitBlt(hMainDC, 0, 0, (int)dwWidth, (int)dwHeight, hMaskDC, 0, 0, 0x008800C6);
        SetTextColor(hMaskDC, crTextColor);
        SetBkColor(hMainDC, crOldBackColor);
        // The original bitmaps are selected back before the DCs are deleted, so neither bitmap
        // stays selected into a destroyed DC. The caller owns the returned mask.
        SelectObject(hMainDC, hOldMainBitmap);
        SelectObject(hMaskDC, hOldMaskBitmap);
        DeleteDC(hMainDC);
        DeleteDC(hMaskDC);
        return hMonoBitmap;
    }

    internal unsafe static uint LoadBitmapsFromIds(CButtonST* button, int nBitmapIn, uint crTransColorIn, int nBitmapOut, uint crTransColorOut, int nBitmapDis, uint crTransColorDis) {
        // The resource module is found from nBitmapIn alone, and all three bitmaps are loaded from
        // it. An ID of 0 for the out or disabled image passes a null handle to SetBitmaps.
        HINSTANCE__* hInstResource = AfxFindResourceHandle((ushort)nBitmapIn, 2);
        // The in image is loaded even when its ID is 0. IDs are cut to 16 bits, and the zero sizes
        // load each image at its resource size.
        HBITMAP__* hBmpIn = (HBITMAP__*)LoadImageW(hInstResource, (ushort)nBitmapIn, 0u, 0, 0, 0u);
        HBITMAP__* hBmpOut = (HBITMAP__*)0;
        if (nBitmapOut != 0) {
            hBmpOut = (HBITMAP__*)LoadImageW(hInstResource, (ushort)nBitmapOut, 0u, 0, 0, 0u);
        }
        HBITMAP__* hBmpDis = (HBITMAP__*)0;
        if (nBitmapDis != 0) {
            hBmpDis = (HBITMAP__*)LoadImageW(hInstResource, (ushort)nBitmapDis, 0u, 0, 0, 0u);
        }
        // Returns the result of SetBitmaps unchanged.
        return SetBitmaps(button, hBmpIn, crTransColorIn, hBmpOut, crTransColorOut, hBmpDis, crTransColorDis);
    }

    internal unsafe static uint DrawPressedBorder(CButtonST* button, CDC* pDC, tagRECT* pRect) {
        // A pressed button gets the two system colors in swapped order, so the light and dark
        // edges invert between pressed and raised. The result is 0 either way.
        if (button->m_bPressed != 0) {

            Draw3dRect(pDC, pRect, GetSysColor(16), GetSysColor(20));
            return 0;

        }
        Draw3dRect(pDC, pRect, GetSysColor(20), GetSysColor(16));
        return 0;
    }

    internal unsafe static uint DrawXpFrame(CWinXPButtonST* button, CDC* pDC, tagRECT* pRect) {
        // Draws nothing and returns 0 for any input.
        return 0;
    }

    internal unsafe static uint DrawXpFlatFrame(CWinXPButtonST* button, CDC* pDC, tagRECT* pRect) {
        // The frame is delegated to OnDrawBorder only when the button is neither hovered nor
        // pressed. Otherwise nothing is drawn here.
        if ((button->m_bMouseOnButton == 0) && (button->m_bPressed == 0)) {
            return OnDrawBorder((CButtonST*)button, pDC, pRect);
        }
        return 0;
    }

    internal unsafe static char* GetFieldText16(CppSQLite3Query* query, char* szField) {
        // Looks up the column index by name and then reads that column of the current row as
        // UTF-16 text from m_pVM. SQLite owns the returned pointer.
        int fieldIndex = GetFieldIndex(query, szField);
        return (char*)sqlite3_column_text16(query->m_pVM, fieldIndex);
    }

    internal unsafe static void FreeJsonString(Json.DefaultValueAllocator* allocator, sbyte* value) {
        // The allocator is not used. A null value is skipped, and any other value goes to free, so
        // it must come from the C allocator.
        if (value != null) {
            free((void*)value);
        }
    }

    internal unsafe static Json.Value* InitJsonValue(Json.Value* value, Json.ValueType type) {
        *(sbyte*)&value->bits = (sbyte)type;
        value->bits = value->bits & ~0x100;
        value->comments_ = null;
        switch (type) {
            // Int and uint share one field. Types not listed in the switch leave their payload
            // untouched.
            case Json.ValueType.intValue:
            case Json.ValueType.uintValue:
                value->int_ = 0;
                break;
            case Json.ValueType.realValue:
                value->real_ = 0.0;
                break;
            case Json.ValueType.stringValue:
                value->string_ = null;
                break;
            case Json.ValueType.booleanValue:
                value->bool_ = false;
                break;
            case Json.ValueType.arrayValue:
            case Json.ValueType.objectValue:
            {
                // map_1 keeps the raw 32-byte block so it can be deleted if ConstructMap throws.
                // The exception is then rethrown, and value->map_ is not set.
                std.map* map_ = (std.map*)@new(32U);
                std.map* map_1 = map_;
                try {
                    if (map_ != null) {
                        // If @new returned null, value->map_ is set to null instead of
                        // constructing a map.
                        map_ = ConstructMap(map_);
                    }
                    else {
                        map_ = null;
                    }
                    value->map_ = map_;
                } catch {
                    delete((void*)map_1);
                    throw;
                }
                break;
            }
        }
        return value;
    }

    internal unsafe static void DeleteHandle(std.UniqueHandle* handle) {
        // Deletes the pointer held in the handle's first field.
        delete(*(void**)handle);
    }

    internal unsafe static sbyte* GetNodeIsBlackPtr(std.TreeBase._Node* _Pnode) {
        // These accessors return the addresses of a tree node's fields, so callers can read or
        // rewrite the color, the nil marker and the links in place.
        return &_Pnode->_Color;
    }

    internal unsafe static sbyte* GetNodeIsNilPtr(std.TreeBase._Node* _Pnode) {
        return &_Pnode->_Isnil;
    }

    internal unsafe static std.TreeBase._Node** GetNodeLeftLink(std.TreeBase._Node* _Pnode) {
        return &_Pnode->_Left;
    }

    internal unsafe static std.TreeBase._Node** GetNodeParentLink(std.TreeBase._Node* _Pnode) {
        return &_Pnode->_Parent;
    }

    internal unsafe static std.TreeBase._Node** GetNodeRightLink(std.TreeBase._Node* _Pnode) {
        return &_Pnode->_Right;
    }

    internal unsafe static std.TreeBase._Node** GetHeadPtr(std.TreeHeader* header) {
        // This goes through _Myhead, so the header must already have a head node.
        return &header->_Myhead->_Parent;
    }

    internal unsafe static void FreeNode(std.NodeAllocator* allocator, std.TreeBase._Node* _Ptr, uint count) {
        // count is not used, and each call deletes exactly one node.
        delete((void*)_Ptr);
    }

    internal unsafe static void SwapBytes(sbyte* _Left, sbyte* _Right) {
        // When both pointers name the same byte, the swap is skipped, and the byte keeps its
        // value.
        if (_Left != _Right) {
            sbyte temp;
            temp = *_Left;
            *_Left = *_Right;
            *_Right = temp;
        }
        return;
    }

    internal unsafe static int UpdateBackgroundBitmap(CGuiFace* face, CWnd* pWnd, CBitmap* pbmpBkgd) {
        CBitmap* pbmpOldBkgd;
        int result;
        void* hSourceBitmap;
        HBITMAP__* hCopiedBitmap;
        
        result = 0;
        // pbmpOldBkgd is the face's own CBitmap, which is reused. After the attach below,
        // face->m_pbmpBkgd already holds the new copy.
        pbmpOldBkgd = face->m_pbmpBkgd;
        hSourceBitmap = null;
        if (pbmpBkgd != null) {
            hSourceBitmap = (void*)pbmpBkgd->m_hObject;
        }
        // CopyImage makes an independent bitmap, so the caller keeps ownership of pbmpBkgd and the
        // face owns the copy.
        hCopiedBitmap = (HBITMAP__*)CopyImage(hSourceBitmap, 0, 0, 0, 0);
        DeleteGdiObject((CGdiObject*)pbmpOldBkgd);
        AttachGdiObject((CGdiObject*)pbmpOldBkgd, (void*)hCopiedBitmap);
        // The && chain stops at the first step that fails: fitting the window, building the memory
        // DC or selecting the bitmap. On failure the valid and dirty flags are unchanged and 0 is
        // returned, but the new copy stays attached.
        if ((FitWindowToBitmap(face, pWnd, face->m_pbmpBkgd) != 0) && (CreateFaceMemoryDc(face, pWnd, face->m_pbmpBkgd) != 0)
            && (SelectFaceBitmap(face, face->m_pbmpBkgd) != 0)) {
            // The window is invalidated without erase, and UpdateWindow then paints it at once.
            InvalidateRect(pWnd->m_hWnd, null, 0);
            UpdateWindow(pWnd->m_hWnd);
            face->m_bBkgdValid = 1;
            face->m_bBkgdDirty = 0;
            result = 1;
        }
        return result;
    }

    internal unsafe static int BlitWithPalette(CGuiFace* face, CDC* pSourceDC, CDC* pTargetDC, int nSourceX, int nSourceY, int nTargetX, int nTargetY, int nTargetWidth, int nTargetHeight, CPalette* pPalette) {
        HDC__* hSourceDC;
        int rasterCaps;
        int result;
        HDC__* hTargetDC;
        
        hTargetDC = (HDC__*)pTargetDC->m_hDC;
        // The palette is selected and realized only when one is given and the attribute DC reports
        // bit 0x100 at capability index 0x26.
        if ((pPalette != (CPalette*)0x0) && ((GetDeviceCaps(pTargetDC->m_hAttribDC,0x26) & 0x100U) != 0))
        {
            SelectPalette(pTargetDC,pPalette,0);
            RealizePalette(pTargetDC->m_hDC);
        }
        result = 0;
        rasterCaps = GetDeviceCaps(hTargetDC, 38);
        // A result of 1 is returned only when the target DC has bit 1 of capability 38 set.
        // Otherwise nothing is copied and 0 is returned.
        if ((rasterCaps & 1U) != 0) {
            hSourceDC = (HDC__*)pSourceDC->m_hDC;
            // There is no stretching, because the source and the target use the same width and
            // height.
            BitBlt(hTargetDC, nTargetX, nTargetY, nTargetWidth, nTargetHeight, hSourceDC, nSourceX, nSourceY, 0x00CC0020);
            result = 1;
        }
        return result;
    }

    internal unsafe static char* GetBase64Buffer(CBase64* base64) {
        // Reads the CBase64 object itself as a CString and returns its buffer, so that string must
        // sit at the very start of the object.
        return GetStringData((ATL.CString*)base64);
    }

    internal unsafe static int ConvertWideToAnsi(CHttpRequest* request, char* lpwszValue, sbyte** ppszValue, uint* pdwSize) {
        int result;
        int status;
        void* buffer;
        
        result = 0;
        // The first pass with code page 0 only measures the string. The -1 length makes the count
        // include the terminator, so L"abc" gives 4.
        status = WideCharToMultiByte(0, 0, lpwszValue, -1, null, 0, null, null);
        if (status != 0) {
            // *ppszValue is set before the second conversion, so the caller receives the buffer
            // even if 0 is returned afterwards.
            buffer = NewArray((uint)status);
            *ppszValue = (sbyte*)buffer;
            if (WideCharToMultiByte(0, 0, lpwszValue, -1, *ppszValue, status, null, null) != 0) {
                // On success, *pdwSize gets the byte count including the terminator when a size
                // pointer is given, and the method returns 1.
                if (pdwSize != null) {
                    *pdwSize = (uint)status;
                }
                result = 1;
            }
        }
        return result;
    }
}
