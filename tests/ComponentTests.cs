/*
 * Drives the module's container, archive, string, memory, GDI, SQLite, JSON and module-loading
 * helpers on structures allocated with the module's own allocator, reading their fields back at
 * fixed int offsets. Small helpers fill a pointer array and read it back through its data pointer
 * and count, and each test checks both return values and the resulting fields.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ATL;
using Xunit;
using M = Module1;

public unsafe class ComponentTests
{
    /// <summary>
    /// Allocates with the module's allocator instead of managed memory, so the structure lives
    /// where the module's functions expect to read and write it.
    /// </summary>
    private static T* New<T>() where T : unmanaged => (T*)M.@new((uint)sizeof(T));

    /// <summary>
    /// Treats any array layout as a pointer array and appends each int as a pointer value; the same
    /// memory comes back as int* so fields can be read by index.
    /// </summary>
    private static int* Ints(void* array, params int[] values)
    {
        foreach (int v in values) M.AppendPointer((CPtrArray*)array, (void*)v);
        return (int*)array;
    }

    /// <summary>
    /// Relies on int 1 being the data pointer and int 2 the element count; after Ints(arr, 1, 2, 3)
    /// it yields {1, 2, 3}.
    /// </summary>
    private static int[] Read(void* array) => Enumerable.Range(0, ((int*)array)[2]).Select(i => ((int*)((int*)array)[1])[i]).ToArray();

    [Fact]
    public void ArraysRoundTripThroughArchive()
    {
        // Both arrays go into one storing archive and are loaded from its bytes in the same order,
        // since the loading archive reads them back one after the other.
        var store = M.NewArchive(false);
        M.SerializeIntArray((IntArray*)Ints(New<IntArray>(), 1, 2, 3), store);
        M.SerializeElementArray((ElementArray*)Ints(New<ElementArray>(), 9), store);
        var load = M.NewArchive(true, M.ArchiveBytes(store));
        var ints = New<IntArray>();
        var elements = New<ElementArray>();
        M.SerializeIntArray(ints, load);
        M.SerializeElementArray(elements, load);
        Assert.Equal(new[] { 1, 2, 3 }, Read(ints));
        Assert.Equal(new[] { 9 }, Read(elements));
        // "abc" sorts before "abd" at the third character; after copy construction the two compare
        // equal and neither is less.
        CString* a = New<CString>(), b = New<CString>();
        M.AssignText(a, "abc");
        M.AssignText(b, "abd");
        Assert.True(M.IsStringLessThan(a, b) && !M.IsStringLessThan(b, a) && !M.AreStringsEqual(a, b));
        CString.CopyConstruct(b, a);
        Assert.True(M.AreStringsEqual(a, b) && !M.IsStringLessThan(a, b));
    }

    [Fact]
    public void IndexBoundsAndListEndThrowInvalidArgument()
    {
        var array = New<CPtrArray>();
        Ints(array, 5);
        // AppendPointer returns the index of the new element, so with 5 already present the 6
        // lands at index 1.
        Assert.Equal(1, M.AppendPointer(array, (void*)6));
        Assert.Equal(6, (int)*M.GetPointerArrayElement(array, 1));
        // With two elements, both 2 and -1 fall outside the valid indices 0 and 1.
        Assert.Throws<CInvalidArgException>(() => M.GetPointerArrayElement(array, 2));
        Assert.Throws<CInvalidArgException>(() => M.GetPointerArrayElement(array, -1));
        // The same memory read as a string array keeps the count of 2, so index 2 fails there too.
        Assert.Throws<CInvalidArgException>(() => M.GetStringArrayElement((CStringArray*)array, 2));
        // Two list nodes of three ints each: int 0 links to the next node and int 2 holds the
        // value; the position starts at the first node.
        int* first = (int*)M.@new(24), last = first + 3, position = New<int>();
        first[0] = (int)last;
        last[2] = 8;
        *position = (int)first;
        // Each call returns the current node's value slot and follows the link: the first node's
        // value is expected to read 0, the second's is 8.
        Assert.Equal(0, (int)*M.GetNextListPointer(null, (__POSITION**)position));
        Assert.Equal(8, (int)*M.GetNextListPointer(null, (__POSITION**)position));
        // The second node's link is empty, so a third call finds no node and throws.
        Assert.Throws<CInvalidArgException>(() => M.GetNextListPointer(null, (__POSITION**)position));
    }

    [Fact]
    public void LoadWithAShortReadThrowsEndOfFile()
    {
        var store = M.NewArchive(false);
        M.SerializeElementArray((ElementArray*)Ints(New<ElementArray>(), 1, 2), store);
        // Keeping only the first 9 bytes of the stored two-element array cuts the data short, and
        // the load fails with Cause 3.
        var load = M.NewArchive(true, M.ArchiveBytes(store).Take(9).ToArray());
        Assert.Equal(3, Assert.Throws<CArchiveException>(() => M.SerializeElementArray(New<ElementArray>(), load)).Cause);
    }

    [Fact]
    public void RangeRemovalAndUintAdditionRejectWraparound()
    {
        var array = (ElementArray*)Ints(New<ElementArray>(), 1, 2, 3, 4);
        // Removing 2 elements from index 1 of {1, 2, 3, 4} closes the gap to {1, 4}.
        M.RemoveElementRange(array, 1, 2);
        Assert.Equal(new[] { 1, 4 }, Read(array));
        // int.MaxValue + 1 overflows the end index, so the range is rejected instead of wrapping.
        Assert.Throws<CInvalidArgException>(() => M.RemoveElementRange(array, int.MaxValue, 1));
        // Only 2 elements remain now, so index 1 plus 2 elements passes the end.
        Assert.Throws<CInvalidArgException>(() => M.RemoveElementRange(array, 1, 2));
        uint* sum = New<uint>();
        // uint.MaxValue + 1 wraps, so the call returns the error code and writes 0; uint.MaxValue
        // - 1 + 1 fits exactly and returns 0.
        Assert.Equal(-2147024809, M.AddUintChecked(sum, uint.MaxValue, 1));
        Assert.Equal(0u, *sum);
        Assert.Equal(0, M.AddUintChecked(sum, uint.MaxValue - 1, 1));
        Assert.Equal(uint.MaxValue, *sum);
    }

    [Fact]
    public void RegionDifferenceFilledWithBrush()
    {
        var dc = New<CDC>();
        M.CreateCompatibleDc(dc, null);
        CRgn* a = New<CRgn>(), b = New<CRgn>(), result = New<CRgn>();
        M.CreateRectRegion(a, 0, 0, 10, 10);
        M.CreateRectRegion(b, 5, 0, 15, 10);
        M.CreateRectRegion(result, 0, 0, 0, 0);
        // a spans x 0..10 and b x 5..10, so combining with mode 4 leaves the strip 0,0,5,10, which
        // the logged fill shows together with the brush handle.
        Assert.Equal(2, M.CombineRegions(result, a, b, 4));
        var brush = New<CBrush>();
        M.AttachSolidBrush(brush, 0xFF);
        M.FillRegionWithBrush(dc, result, brush);
        Assert.Equal($"FillRgn 0,0,5,10 brush {brush->m_hObject}", Host.Lines.Last());
    }

    [Fact]
    public void SecureCopiesTurnErrorCodesIntoExceptions()
    {
        int* data = Ints(New<CPtrArray>(), 1, 2, 3), buffer = (int*)data[1];
        // The overlapping copy moves ints 2 and 3 down one slot, turning {1, 2, 3} into {2, 3, 3}.
        M.CopyMemorySafe(buffer, 8, buffer + 1, 8);
        Assert.Equal(new[] { 2, 3, 3 }, Read(data));
        // A null destination, 8 bytes into a 4-byte destination, a null source, and 12 bytes into
        // 8 each raise the invalid-argument exception.
        Assert.Throws<CInvalidArgException>(() => M.CopyMemorySafe(null, 8, buffer, 4));
        Assert.Throws<CInvalidArgException>(() => M.CopyMemorySafe(buffer, 4, buffer + 1, 8));
        Assert.Throws<CInvalidArgException>(() => M.CopyMemorySecure(buffer, 8, null, 4));
        Assert.Throws<CInvalidArgException>(() => M.CopyMemorySecure(buffer, 8, buffer + 1, 12));
        // After the failed copies into buffer, its first two ints read 0 while the third, outside
        // those 8 bytes, keeps 3.
        Assert.Equal(new[] { 0, 0, 3 }, Read(data));
        Assert.Throws<CMemoryException>(() => M.ThrowOnFailedHResult(-2147024882));
        // A size this close to uint.MaxValue makes the allocation throw a COleException carrying
        // the same code AddUintChecked returned on overflow.
        Assert.Equal(-2147024809, Assert.Throws<COleException>(() => M.AllocateSafeAllocaBuffer(null, 0xFFFFFFF8)).Hr);
    }

    [Fact]
    public void GuidsDifferingInTheLastByteAreUnequal()
    {
        _GUID* a = New<_GUID>(), b = New<_GUID>();
        // Two fresh GUIDs compare equal; changing only byte 15, the last of 16, makes them
        // unequal, so the comparison reaches the final byte.
        Assert.Equal(1, M.IsEqualGUID(a, b));
        ((byte*)b)[15] = 1;
        Assert.Equal(0, M.IsEqualGUID(a, b));
    }

    [Fact]
    public void ImageReleaseDeletesOnlyAHeldBitmap()
    {
        var image = New<CImage>();
        ((int*)image)[8] = 5;
        // With no bitmap in int 1, release leaves int 8 at 5 untouched.
        M.ReleaseImageBitmap(image);
        Assert.Equal(5, ((int*)image)[8]);
        int bitmap = ((int*)image)[1] = (int)M.CreateBitmap(1, 1, 1, 32, null);
        // With a bitmap held, release deletes it from the GDI table, clears int 1 and sets int 8
        // to -1.
        M.ReleaseImageBitmap(image);
        Assert.Equal((0, -1), (((int*)image)[1], ((int*)image)[8]));
        Assert.False(Win32.Gdi.ContainsKey(bitmap));
    }

    [Fact]
    public void QueryFieldTextByName()
    {
        void* db, statement;
        Assert.Equal(0, M.sqlite3_open(":memory:", &db));
        // The statement echoes its two bound parameters as columns id and name; step returning 100
        // is SQLITE_ROW, so one row is ready.
        Assert.Equal(0, M.sqlite3_prepare16_v2(db, "SELECT ?1 AS id, ?2 AS name", -1, &statement, null));
        M.sqlite3_bind_text16(statement, 1, "7", -1, -1);
        M.sqlite3_bind_text16(statement, 2, "cam", -1, -1);
        Assert.Equal(100, M.sqlite3_step(statement));
        var query = New<CppSQLite3Query>();
        *query = new CppSQLite3Query { m_pVM = statement };
        // Fields are looked up by column name; a name the row lacks, such as model, throws.
        Assert.Equal("cam", new string(M.GetFieldText16(query, Arena.Text("name"))));
        Assert.Equal("7", new string(M.GetFieldText16(query, Arena.Text("id"))));
        Assert.Throws<CppSQLite3Exception>(() => M.GetFieldText16(query, Arena.Text("model")));
        M.sqlite3_finalize(statement);
        M.sqlite3_close(db);
    }

    [Theory, InlineData("", 1u), InlineData("abc", 4u)]
    public void WideToAnsiSizeCountsTheTerminator(string text, uint size)
    {
        var result = (sbyte**)New<nint>();
        uint* count = New<uint>();
        // The reported size counts the terminating null, so "" gives 1 and "abc" gives 4.
        Assert.Equal(1, M.ConvertWideToAnsi(null, Arena.Text(text), result, count));
        Assert.Equal((size, text), (*count, new string(*result)));
    }

    [Fact]
    public void JsonValueInitSetsEachTypeAndItsPayload()
    {
        for (int type = 0; type < 8; type++)
        {
            // Every field is first filled with non-default values so the checks see exactly what
            // Init overwrites: bits becomes the type and comments_ becomes null.
            var value = New<Json.Value>();
            *value = new Json.Value { int_ = -1, bits = 0x1FF, comments_ = (sbyte*)1 };
            M.InitJsonValue(value, (Json.ValueType)type);
            Assert.Equal(type, value->bits);
            Assert.True(value->comments_ == null);
            // Type 0 leaves int_ at -1, types 1 to 4 zero it, and type 5 reads -256, so only the
            // low byte of -1 was cleared; types 6 and 7 get a map whose head node is the nil
            // sentinel.
            if (type < 6) Assert.Equal(type == 0 ? -1 : type == 5 ? -256 : 0, value->int_);
            else Assert.Equal(1, (*(std.TreeBase._Node**)value->map_)->_Isnil);
        }
    }

    [Fact]
    public void ModuleHandleIsCachedLoadedOrLeftZero()
    {
        // Int 1 caches the module handle, int 2 is set to 1 only when a call loads the module, and
        // the name is a CString starting at int 3.
        var wrapper = New<CDllIsolationWrapperBase>();
        int* fields = (int*)wrapper;
        fields[1] = 77;
        // A nonzero cached handle is returned as is, without loading anything.
        Assert.Equal(77, (int)M.LoadModuleHandle(wrapper));
        fields[1] = 0;
        M.AssignText((CString*)(fields + 3), "no-such-module.so");
        // A module that cannot be loaded yields null and leaves both the cache and the flag at 0.
        Assert.True(M.LoadModuleHandle(wrapper) == null && fields[1] == 0 && fields[2] == 0);
        // Removing libm from the module table forces the next call to load it, which sets the
        // flag.
        Win32.Modules.Remove("libm.so.6");
        M.AssignText((CString*)(fields + 3), "libm.so.6");
        int loaded = (int)M.LoadModuleHandle(wrapper);
        Assert.True(loaded != 0 && fields[2] == 1);
        fields[1] = fields[2] = 0;
        // With cache and flag cleared but the module already in the table, the same handle comes
        // back and the flag stays 0.
        Assert.Equal(loaded, (int)M.LoadModuleHandle(wrapper));
        Assert.Equal(0, fields[2]);
    }

    [Fact]
    public void AsyncStateIsTextAndDocFlagIsNormalized()
    {
        // A string user state is accepted; a non-string state ends in InvalidCastException.
        M.OnAsyncOperationCompleted(null, new AsyncCompletedEventArgs(new Exception(), false, "download"));
        Assert.Throws<InvalidCastException>(() => M.OnAsyncOperationCompleted(null, new AsyncCompletedEventArgs(null, false, 1)));
        var doc = New<CDocument>();
        // The stored flag keeps the raw 5, while IsDocModified reports it as 1.
        M.SetDocModifiedFlag(doc, 5);
        Assert.Equal((1, 5), (M.IsDocModified((CP2PCamLiveForPCDoc*)doc), M.GetDocModifiedFlag(doc)));
    }
}
