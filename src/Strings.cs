using System;

internal partial class Module1
{
    /// <summary>
    /// The text of a one-byte (charSize 1) or two-byte (charSize 2) string: inline up to 15 or 7
    /// characters, on the heap at +0 from capacity 16 or 8.
    /// </summary>
    static unsafe byte* StringData(void* str, int charSize)
    {
        return (uint)*(int*)((int)str + 20) < 16u / (uint)charSize ? (byte*)str : (byte*)*(int*)str;
    }

    /// <summary>
    /// Makes room for newSize characters, keeping the text: the capacity grows to newSize rounded up
    /// to the inline one, or by half when that is more, in a block from @new.
    /// </summary>
    static unsafe void StringReserve(void* str, uint newSize, int charSize)
    {
        uint capacity = (uint)*(int*)((int)str + 20);
        if (newSize <= capacity)
        {
            return;
        }
        uint newCapacity = Math.Max(newSize | (16u / (uint)charSize - 1), capacity + capacity / 2);
        byte* block = (byte*)@new((newCapacity + 1) * (uint)charSize);
        uint bytes = ((uint)*(int*)((int)str + 16) + 1) * (uint)charSize;
        Buffer.MemoryCopy(StringData(str, charSize), block, bytes, bytes);
        if (16u / (uint)charSize <= capacity)
        {
            delete(*(int*)str);
        }
        *(int*)str = (int)block;
        *(int*)((int)str + 20) = (int)newCapacity;
    }

    /// <summary>
    /// Sets the size and writes the terminating zero.
    /// </summary>
    static unsafe void StringSetSize(void* str, uint size, int charSize)
    {
        *(int*)((int)str + 16) = (int)size;
        byte* end = StringData(str, charSize) + size * (uint)charSize;
        for (int i = 0; i < charSize; i++)
        {
            end[i] = 0;
        }
    }

    /// <summary>
    /// Replaces the text with count characters from text, which may lie in the string itself.
    /// </summary>
    static unsafe void* StringAssign(void* str, byte* text, uint count, int charSize)
    {
        StringReserve(str, count, charSize);
        Buffer.MemoryCopy(text, StringData(str, charSize), count * (uint)charSize, count * (uint)charSize);
        StringSetSize(str, count, charSize);
        return str;
    }

    /// <summary>
    /// The count of characters from pos that a range of count can take: at most the rest.
    /// </summary>
    static unsafe uint StringRange(void* str, uint pos, uint count)
    {
        uint size = (uint)*(int*)((int)str + 16);
        if (pos > size)
        {
            throw new ArgumentOutOfRangeException(nameof(pos), "invalid string position");
        }
        return Math.Min(count, size - pos);
    }

    internal static unsafe std.@string* StringAssign(std.@string* str, std.@string* _Right, uint _Roff, uint _Count)
    {
        _Count = StringRange(_Right, _Roff, _Count);
        return (std.@string*)StringAssign(str, StringData(_Right, 1) + _Roff, _Count, 1);
    }

    internal static unsafe std.@string* StringAssign(std.@string* str, sbyte* _Ptr, uint _Count)
    {
        return (std.@string*)StringAssign(str, (byte*)_Ptr, _Count, 1);
    }

    internal static unsafe std.@string* StringAppend(std.@string* str, std.@string* _Right, uint _Roff, uint _Count)
    {
        _Count = StringRange(_Right, _Roff, _Count);
        return StringAppend(str, (sbyte*)StringData(_Right, 1) + _Roff, _Count);
    }

    /// <summary>
    /// Appends count bytes from _Ptr. A _Ptr inside the string is followed when the text moves.
    /// </summary>
    internal static unsafe std.@string* StringAppend(std.@string* str, sbyte* _Ptr, uint _Count)
    {
        uint size = StringSize(str);
        long inside = (byte*)_Ptr - StringData(str, 1);
        StringReserve(str, size + _Count, 1);
        if (inside >= 0 && inside <= size)
        {
            _Ptr = (sbyte*)StringData(str, 1) + inside;
        }
        Buffer.MemoryCopy(_Ptr, StringData(str, 1) + size, _Count, _Count);
        StringSetSize(str, size + _Count, 1);
        return str;
    }

    internal static unsafe std.@string* StringAppend(std.@string* str, uint _Count, sbyte _Ch)
    {
        uint size = StringSize(str);
        StringReserve(str, size + _Count, 1);
        new Span<byte>(StringData(str, 1) + size, (int)_Count).Fill((byte)_Ch);
        StringSetSize(str, size + _Count, 1);
        return str;
    }

    /// <summary>
    /// Erases count bytes from pos, at most the rest.
    /// </summary>
    internal static unsafe std.@string* StringErase(std.@string* str, uint _Off, uint _Count)
    {
        _Count = StringRange(str, _Off, _Count);
        uint size = StringSize(str);
        byte* data = StringData(str, 1);
        Buffer.MemoryCopy(data + _Off + _Count, data + _Off, size - _Off - _Count, size - _Off - _Count);
        StringSetSize(str, size - _Count, 1);
        return str;
    }

    /// <summary>
    /// Compares up to _N0 bytes from _Off with _Count bytes at _Ptr, as unsigned bytes, then by length.
    /// </summary>
    internal static unsafe int StringCompare(std.@string* str, uint _Off, uint _N0, sbyte* _Ptr, uint _Count)
    {
        _N0 = StringRange(str, _Off, _N0);
        int common = (int)Math.Min(_N0, _Count);
        int result = new ReadOnlySpan<byte>(StringData(str, 1) + _Off, common).SequenceCompareTo(new ReadOnlySpan<byte>(_Ptr, common));
        return result != 0 ? result : _N0.CompareTo(_Count);
    }

    internal static unsafe std.wstring* WstringAssign(std.wstring* str, std.wstring* _Right, uint _Roff, uint _Count)
    {
        _Count = StringRange(_Right, _Roff, _Count);
        return (std.wstring*)StringAssign(str, StringData(_Right, 2) + _Roff * 2, _Count, 2);
    }
}
