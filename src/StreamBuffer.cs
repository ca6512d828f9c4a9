internal partial class Module1
{
    // The get area of std.streambuf: its start (eback) +4, the next byte (gptr) +8 and its end
    // (egptr) +12; the put area: pbase +16, pptr +20, epptr +24.

    internal static unsafe sbyte* StreambufEback(std.streambuf* buffer)
    {
        return (sbyte*)*(int*)((int)buffer + 4);
    }

    internal static unsafe sbyte* StreambufGptr(std.streambuf* buffer)
    {
        return (sbyte*)*(int*)((int)buffer + 8);
    }

    internal static unsafe sbyte* StreambufEgptr(std.streambuf* buffer)
    {
        return (sbyte*)*(int*)((int)buffer + 12);
    }

    internal static unsafe sbyte* StreambufPptr(std.streambuf* buffer)
    {
        return (sbyte*)*(int*)((int)buffer + 20);
    }

    /// <summary>
    /// Moves the next byte of the get area by n.
    /// </summary>
    internal static unsafe void StreambufGbump(std.streambuf* buffer, int n)
    {
        *(int*)((int)buffer + 8) = *(int*)((int)buffer + 8) + n;
    }

    internal static unsafe void StreambufSetg(std.streambuf* buffer, sbyte* first, sbyte* next, int end)
    {
        *(int*)((int)buffer + 4) = (int)first;
        *(int*)((int)buffer + 8) = (int)next;
        *(int*)((int)buffer + 12) = end;
    }
}
