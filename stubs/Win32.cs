// Stand-in for the Win32 calls that the DLL imports, done with Linux's own calls. A HANDLE is a file
// descriptor (0xffffffff, INVALID_HANDLE_VALUE, when a call fails), so any path stands for a serial
// device, and a file in the temporary folder stands for a shared memory object.
using System;
using System.IO;
using System.Runtime.InteropServices;

internal partial class Module1
{
    const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000;
    const uint FILE_SHARE_READ = 1, FILE_SHARE_WRITE = 2, CREATE_ALWAYS = 2, OPEN_EXISTING = 3, FILE_BEGIN = 0, FILE_END = 2;
    const uint PAGE_READWRITE = 4, FILE_MAP_WRITE = 2;
    const int O_RDONLY = 0, O_WRONLY = 1, O_RDWR = 2, O_CREAT = 0x40, O_TRUNC = 0x200;

    [DllImport("libc", SetLastError = true)]
    static extern unsafe int open(sbyte* path, int flags, int mode);

    [DllImport("libc", SetLastError = true)]
    static extern unsafe nint write(int fd, void* buffer, nuint count);

    [DllImport("libc", SetLastError = true)]
    static extern int close(int fd);

    [DllImport("libc", SetLastError = true)]
    static extern long lseek(int fd, long offset, int whence);

    [DllImport("libc", SetLastError = true)]
    static extern int ftruncate(int fd, long length);

    [DllImport("libc", SetLastError = true)]
    static extern int dup(int fd);

    [DllImport("libc", SetLastError = true)]
    static extern unsafe int unlink(sbyte* path);

    /// <summary>
    /// Opens a file for the access asked. CREATE_ALWAYS creates or empties it; OPEN_EXISTING needs it
    /// to be there. Share mode, security, flags and template are Windows' alone.
    /// </summary>
    internal static unsafe uint CreateFileA(sbyte* fileName, uint desiredAccess, uint shareMode, void* securityAttributes, uint creationDisposition, uint flagsAndAttributes, void* templateFile)
    {
        int flags = (desiredAccess & GENERIC_WRITE) == 0 ? O_RDONLY : (desiredAccess & GENERIC_READ) == 0 ? O_WRONLY : O_RDWR;
        if (creationDisposition == CREATE_ALWAYS)
        {
            flags |= O_CREAT | O_TRUNC;
        }
        return (uint)open(fileName, flags, 0x1b6);
    }

    internal static unsafe bool WriteFile(uint file, void* buffer, uint bytesToWrite, uint* bytesWritten, void* overlapped)
    {
        nint written = write((int)file, buffer, bytesToWrite);
        *bytesWritten = written < 0 ? 0 : (uint)written;
        return written >= 0;
    }

    internal static unsafe bool SetFilePointerEx(uint file, long distanceToMove, long* newFilePointer, uint moveMethod)
    {
        long position = lseek((int)file, distanceToMove, (int)moveMethod);
        if (newFilePointer != null)
        {
            *newFilePointer = position;
        }
        return position >= 0;
    }

    /// <summary>
    /// Sets the file's size to its current position.
    /// </summary>
    internal static bool SetEndOfFile(uint file)
    {
        return ftruncate((int)file, lseek((int)file, 0, 1)) == 0;
    }

    /// <summary>
    /// A mapping object is a second descriptor of the file, so it outlives the file's handle.
    /// </summary>
    internal static unsafe uint CreateFileMappingA(uint file, void* attributes, uint protect, uint maximumSizeHigh, uint maximumSizeLow, sbyte* name)
    {
        return (uint)dup((int)file);
    }

    /// <summary>
    /// Maps a shared view below 2 GiB, writable with FILE_MAP_WRITE; null when it fails.
    /// </summary>
    internal static unsafe void* MapViewOfFileEx(uint mapping, uint desiredAccess, uint fileOffsetHigh, uint fileOffsetLow, uint bytesToMap, void* baseAddress)
    {
        int protection = (desiredAccess & FILE_MAP_WRITE) != 0 ? PROT_READ | PROT_WRITE : PROT_READ;
        return mapping == 0xffffffff ? null : MapLow(bytesToMap, protection, MAP_SHARED, (int)mapping);
    }

    /// <summary>
    /// Frees exactly the view that MapViewOfFileEx mapped at that address.
    /// </summary>
    internal static bool UnmapViewOfFile(int baseAddress)
    {
        return UnmapLow(baseAddress);
    }

    internal static bool CloseHandle(uint handle)
    {
        return close((int)handle) == 0;
    }

    internal static unsafe bool DeleteFileA(sbyte* fileName)
    {
        return unlink(fileName) == 0;
    }

    /// <summary>
    /// Writes the temporary folder, ending in a separator, and returns its length; when the
    /// buffer is too small, writes nothing and returns the length it needs.
    /// </summary>
    internal static unsafe uint GetTempPathA(uint bufferLength, sbyte* buffer)
    {
        string folder = Path.GetTempPath();
        if (bufferLength <= folder.Length)
        {
            return (uint)folder.Length + 1;
        }
        for (int i = 0; i < folder.Length; i++)
        {
            buffer[i] = (sbyte)folder[i];
        }
        buffer[folder.Length] = 0;
        return (uint)folder.Length;
    }

    /// <summary>
    /// The time now, in 100-nanosecond ticks since 1601-01-01 UTC.
    /// </summary>
    internal static unsafe void GetSystemTimeAsFileTime(long* fileTime)
    {
        *fileTime = DateTime.UtcNow.ToFileTimeUtc();
    }
}
