/*
 * Exercises the one-byte and two-byte string types. They hold text inline up to a capacity of 15
 * (7 for two-byte) and grow onto the heap beyond it. Tests cover resize, iteration, comparison,
 * and appending or assigning from the string itself. Capacity is read from offset 20, and text is
 * read through the begin iterator.
 */
using System.Collections.Generic;
using Xunit;

public unsafe class StringTests
{
    static uint Capacity(void* str) => (uint)*(int*)((int)str + 20);

    [Fact]
    public void StringGrowsOntoTheHeapResizesIteratesAndIsFreed()
    {
        // "short" fits the inline capacity of 15; appending reaches 19 characters and needs a
        // larger capacity.
        std.@string* str = Low.Str("short");
        Assert.Equal(15u, Capacity(str));
        Module1.StringAppend(str, Low.Text(" and then long"));
        Assert.Equal("short and then long", Low.Read(str));
        Assert.True(Capacity(str) >= 19u);
        Assert.Equal(0, Module1.StringCompare(str, Low.Text("short and then long")));
        std.@string* copy = Module1.StringCopyConstruct((std.@string*)Module1.@new((uint)sizeof(std.@string)), str);
        Assert.Equal(0, Module1.StringCompare(copy, str));

        // Shrinking cuts the text to "short", and growing pads with NUL characters, which
        // iteration visits like any others.
        Module1.StringResize(str, 5);
        Assert.Equal("short", Low.Read(str));
        Module1.StringResize(str, 7);
        Assert.Equal("short\0\0", Low.Read(str));

        std.string_iterator at, end;
        Module1.StringBegin(str, &at);
        Module1.StringEnd(str, &end);
        var seen = new List<char>();
        for (; Module1.IteratorNotEquals(&at, &end); Module1.IteratorIncrement(&at))
        {
            seen.Add((char)*Module1.IteratorDereference(&at));
        }
        Assert.Equal("short\0\0", new string(seen.ToArray()));
        Assert.True(Module1.IteratorEquals(&at, &end));

        // Destroying returns the string to empty with the inline capacity.
        Module1.StringDestroy(str);
        Assert.True(Module1.StringEmpty(str));
        Assert.Equal(15u, Capacity(str));
    }

    [Fact]
    public void CompareGoesByUnsignedBytesThenByLength()
    {
        std.@string* str = Low.Str("abc");
        // A proper prefix compares less and a longer string greater; 'c' against 'd' is less, and
        // 0x80 ranks above 'c' because bytes compare unsigned.
        Assert.True(Module1.StringCompare(str, Low.Text("abcd")) < 0);
        Assert.True(Module1.StringCompare(str, Low.Text("ab")) > 0);
        Assert.True(Module1.StringCompare(str, Low.Text("abd")) < 0);
        Assert.True(Module1.StringCompare(str, Low.Text("ab\u0080")) < 0);
        // The substring from position 1 with length 1 is "b", equal to the one-character "b".
        Assert.Equal(0, Module1.StringCompare(str, 1, 1, Low.Text("b"), 1));
    }

    [Fact]
    public void StringTakesItsOwnTextAcrossAMoveToTheHeap()
    {
        std.@string* str = Low.Str("hello world");
        // Assigning itself changes nothing; the substring from 6 with length 0xffffffff takes the
        // rest, "world".
        Module1.StringSet(str, str);
        Module1.StringAssign(str, str, 6, 0xffffffff);
        Assert.Equal("world", Low.Read(str));
        // Appending itself twice takes 5 to 10 and then 20 characters, passing the 15-character
        // inline capacity while reading its own text.
        Module1.StringAppend(str, str);
        Module1.StringAppend(str, str);
        Assert.Equal("worldworldworldworld", Low.Read(str));
        std.string_iterator begin;
        // Appending from 15 characters into its own buffer adds the last "world", giving 25.
        Module1.StringAppend(str, Module1.IteratorDereference(Module1.StringBegin(str, &begin)) + 15);
        Assert.Equal("worldworldworldworldworld", Low.Read(str));
        // Assigning from another string replaces the whole text.
        Module1.StringAssign(str, Low.Str("x"));
        Assert.Equal("x", Low.Read(str));
    }

    [Fact]
    public void TwoByteStringCopiesPastItsInlineBuffer()
    {
        const string text = "twelve chars";
        short* chars = (short*)Module1.@new((uint)(2 * (text.Length + 1)));
        for (int i = 0; i < text.Length; i++)
        {
            chars[i] = (short)text[i];
        }
        // The source is built by hand: the data pointer at offset 0, and size at 16 and capacity
        // at 20, both 12.
        int source = (int)Module1.@new((uint)sizeof(std.wstring));
        *(int*)source = (int)chars;
        *(int*)(source + 16) = text.Length;
        *(int*)(source + 20) = text.Length;

        // Twelve characters exceed the inline capacity of 7, so the copy goes to the heap with a
        // terminator after the text; destroying brings size to 0 and capacity back to 7.
        std.wstring* copy = Module1.WstringConstruct((std.wstring*)Module1.@new((uint)sizeof(std.wstring)), (std.wstring*)source);
        Assert.Equal((uint)text.Length, Module1.WstringSize(copy));
        Assert.True(Capacity(copy) >= 8u);
        Assert.Equal(text + "\0", new string((char*)*(int*)copy, 0, text.Length + 1));
        Module1.WstringDestroy(copy);
        Assert.Equal(0u, Module1.WstringSize(copy));
        Assert.Equal(7u, Capacity(copy));
    }
}
