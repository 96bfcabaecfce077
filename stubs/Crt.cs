// Stand-in for the C runtime and the STL pieces the module calls: one low-address arena (so that
// every pointer the code keeps in a 4-byte int fits), its allocators, the secure copies with their
// error codes, pointer encoding, and std::string / CString storage.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal static unsafe partial class Arena
{
    [DllImport("libc", SetLastError = true)]
    private static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    private const long Base = 0x10000000, Size = 0x10000000;
    private static long next;
    private static readonly Dictionary<int, Stack<int>> freeBlocks = new Dictionary<int, Stack<int>>();

    /// <summary>Reserves the arena once, below 2 GiB, and fails loudly when the kernel puts it higher.</summary>
    private static void Reserve()
    {
        IntPtr p = mmap(new IntPtr(Base), new UIntPtr((ulong)Size), 3, 0x22, -1, IntPtr.Zero);
        if (p.ToInt64() <= 0 || p.ToInt64() + Size > int.MaxValue)
            throw new OutOfMemoryException("the arena could not be placed below 2 GiB (got 0x" + p.ToInt64().ToString("x") + ")");
        next = p.ToInt64();
    }

    /// <summary>A zero-filled block; its rounded size sits in the 8 bytes before it.</summary>
    internal static void* Alloc(uint size)
    {
        lock (freeBlocks)
        {
            if (next == 0) Reserve();
            int rounded = (int)((Math.Max(size, 1u) + 15u) & ~15u);
            byte* block;
            if (freeBlocks.TryGetValue(rounded, out var stack) && stack.Count > 0) block = (byte*)stack.Pop();
            else
            {
                if (next + rounded + 16 > Base + Size) return null;
                block = (byte*)next + 8;
                next += rounded + 16;
            }
            *(int*)(block - 8) = rounded;
            Zero(block, rounded);
            return block;
        }
    }

    internal static void Zero(void* p, int bytes)
    {
        for (int i = 0; i < bytes; i++) ((byte*)p)[i] = 0;
    }

    internal static void Free(void* p)
    {
        if (p == null) return;
        lock (freeBlocks)
        {
            int rounded = *(int*)((byte*)p - 8);
            if (!freeBlocks.TryGetValue(rounded, out var stack)) freeBlocks[rounded] = stack = new Stack<int>();
            stack.Push((int)p);
        }
    }

    /// <summary>A zero-terminated UTF-16 copy of text in the arena.</summary>
    internal static char* Text(string text)
    {
        char* p = (char*)Alloc((uint)(text.Length + 1) * 2);
        for (int i = 0; i < text.Length; i++) p[i] = text[i];
        return p;
    }

    internal static string Read(char* p) => p == null ? "" : new string(p);
}

internal unsafe partial class Module1
{
    internal static unsafe void* @new(uint size) => Arena.Alloc(size);
    internal static unsafe void delete(void* pointer) => Arena.Free(pointer);
    internal static unsafe void* malloc(uint size) => Arena.Alloc(size);
    internal static unsafe void free(void* pointer) => Arena.Free(pointer);
    /// <summary>operator new[]</summary>
    internal static unsafe void* NewArray(uint size) => Arena.Alloc(size);
    /// <summary>operator delete[] on the int address the caller keeps.</summary>
    internal static unsafe void DeleteArray(int address) => Arena.Free((void*)address);

    /// <summary>memcpy_s: EINVAL (22) for null pointers, ERANGE (34) when the count is past the
    /// destination (which is then zeroed), 0 on success.</summary>
    internal static unsafe int memcpy_s(void* dest, uint destSize, void* src, uint count)
    {
        if (count == 0) return 0;
        if (dest == null) return 22;
        if (src == null || destSize < count)
        {
            Arena.Zero(dest, (int)destSize);
            return src == null ? 22 : 34;
        }
        Buffer.MemoryCopy(src, dest, destSize, count);
        return 0;
    }

    /// <summary>memmove_s: as memcpy_s but overlapping ranges are allowed and nothing is zeroed.</summary>
    internal static unsafe int memmove_s(void* dest, uint destSize, void* src, uint count)
    {
        if (count == 0) return 0;
        if (dest == null || src == null) return 22;
        if (destSize < count) return 34;
        Buffer.MemoryCopy(src, dest, destSize, count);
        return 0;
    }

    private static readonly long pointerCookie = 0x5A5A5A5AL;
    internal static unsafe void* _encode_pointer(void* pointer) => (void*)((long)pointer ^ pointerCookie);
    internal static unsafe void* _decode_pointer(void* pointer) => (void*)((long)pointer ^ pointerCookie);

    /// <summary>The native CRT teardown: flushes what the stand-in host printed.</summary>
    internal static void _cexit() => Console.Out.Flush();

    /// <summary>Unwind helper: frees the block whose construction threw.</summary>
    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> destructor, void* block) => destructor(block);

    /// <summary>std::string copy (28 bytes: +4 arena text, +20 length).</summary>
    internal static unsafe void CopyStdString(std.basic_string* target, std.basic_string* source)
    {
        string s = Arena.Read((char*)*(int*)((byte*)source + 4));
        *(int*)((byte*)target + 4) = (int)Arena.Text(s);
        *(int*)((byte*)target + 20) = s.Length;
    }

    /// <summary>std::string destruction.</summary>
    internal static unsafe void DestroyStdString(std.basic_string* target)
    {
        Arena.Free((void*)*(int*)((byte*)target + 4));
        *(int*)((byte*)target + 4) = 0;
        *(int*)((byte*)target + 20) = 0;
    }

    /// <summary>std::map constructor for the JSON object map: an empty tree whose head node links to
    /// itself.</summary>
    internal static unsafe std.map* ConstructMap(std.map* map)
    {
        var head = (std.TreeBase._Node*)Arena.Alloc((uint)sizeof(std.TreeBase._Node));
        head->_Left = head->_Parent = head->_Right = head;
        head->_Isnil = 1;
        head->_Color = 1;
        *(std.TreeBase._Node**)map = head;
        return map;
    }

    internal static unsafe void GdipFree(void* pointer) => Arena.Free(pointer);
}
