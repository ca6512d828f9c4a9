// Stand-in for the C runtime heap that the DLL imports: operator new (@new) and operator delete.
// The DLL keeps pointers in 32-bit ints, so every block is mapped with Linux's mmap below 2 GiB, and
// a block freed is given back with munmap. The views of MapViewOfFileEx come from here too.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

internal partial class Module1
{
    const long LowStart = 0x10000000, LowEnd = 0x80000000;
    const int PROT_READ = 1, PROT_WRITE = 2, MAP_SHARED = 1, MAP_PRIVATE = 2, MAP_ANONYMOUS = 0x20, MAP_FIXED_NOREPLACE = 0x100000;

    static readonly Dictionary<long, nuint> lowBlocks = new Dictionary<long, nuint>();
    static long lowNext = LowStart;

    [DllImport("libc", SetLastError = true)]
    static extern unsafe void* mmap(void* address, nuint length, int protection, int flags, int fd, long offset);

    [DllImport("libc", SetLastError = true)]
    static extern unsafe int munmap(void* address, nuint length);

    /// <summary>
    /// Maps whole pages below 2 GiB, trying each free place from the last one up, then from the
    /// start again. Running out of room below 2 GiB is an error, never a high address.
    /// </summary>
    internal static unsafe void* MapLow(uint length, int protection, int flags, int fd)
    {
        nuint size = ((nuint)Math.Max(length, 1u) + (nuint)Environment.SystemPageSize - 1) & ~((nuint)Environment.SystemPageSize - 1);
        lock (lowBlocks)
        {
            for (long tried = 0; tried < LowEnd - LowStart; tried += (long)size)
            {
                if (lowNext + (long)size > LowEnd)
                {
                    lowNext = LowStart;
                }
                long at = lowNext;
                lowNext += (long)size;
                void* block = mmap((void*)at, size, protection, flags | MAP_FIXED_NOREPLACE, fd, 0);
                if (block == (void*)at)
                {
                    lowBlocks[at] = size;
                    return block;
                }
                if (block != (void*)-1)
                {
                    munmap(block, size);
                }
            }
        }
        throw new OutOfMemoryException("no room below 2 GiB for " + length + " bytes");
    }

    /// <summary>
    /// Unmaps a block or view that MapLow handed out; anything else is left alone.
    /// </summary>
    internal static unsafe bool UnmapLow(long address)
    {
        lock (lowBlocks)
        {
            if (!lowBlocks.Remove(address, out nuint size))
            {
                return false;
            }
            return munmap((void*)address, size) == 0;
        }
    }

    /// <summary>
    /// operator new: a zeroed block below 2 GiB.
    /// </summary>
    internal static unsafe void* @new(uint size)
    {
        return MapLow(size, PROT_READ | PROT_WRITE, MAP_PRIVATE | MAP_ANONYMOUS, -1);
    }

    internal static unsafe void delete(void* block)
    {
        UnmapLow((long)block);
    }

    internal static unsafe void delete(int block)
    {
        UnmapLow(block);
    }

    /// <summary>
    /// The form a delete expression calls when the destructor throws: frees the block.
    /// </summary>
    internal static unsafe void delete(void* block, void* address)
    {
        UnmapLow((long)block);
    }
}
