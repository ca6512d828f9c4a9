using System.Collections.Generic;
using Xunit;

public unsafe class StringTests
{
    static uint Capacity(void* str) => (uint)*(int*)((int)str + 20);

    [Fact]
    public void StringGrowsOntoTheHeapResizesIteratesAndIsFreed()
    {
        std.eh* str = Low.Str("short");
        Assert.Equal(15u, Capacity(str));
        Module1.bse(str, Low.Text(" and then long"));
        Assert.Equal("short and then long", Low.Read(str));
        Assert.True(Capacity(str) >= 19u);
        Assert.Equal(0, Module1.bsp(str, Low.Text("short and then long")));
        std.eh* copy = Module1.cta((std.eh*)Module1.csd(24u), str);
        Assert.Equal(0, Module1.bsp(copy, str));

        Module1.bsm(str, 5);
        Assert.Equal("short", Low.Read(str));
        Module1.bsm(str, 7);
        Assert.Equal("short\0\0", Low.Read(str));

        std.aw at, end;
        Module1.bsh(str, &at);
        Module1.bsi(str, &end);
        var seen = new List<char>();
        for (; Module1.bsy(&at, &end); Module1.bsw(&at))
        {
            seen.Add((char)*Module1.bsv(&at));
        }
        Assert.Equal("short\0\0", new string(seen.ToArray()));
        Assert.True(Module1.bsx(&at, &end));

        Module1.bsd(str);
        Assert.True(Module1.bsn(str));
        Assert.Equal(15u, Capacity(str));
    }

    [Fact]
    public void CompareGoesByUnsignedBytesThenByLength()
    {
        std.eh* str = Low.Str("abc");
        Assert.True(Module1.bsp(str, Low.Text("abcd")) < 0);
        Assert.True(Module1.bsp(str, Low.Text("ab")) > 0);
        Assert.True(Module1.bsp(str, Low.Text("abd")) < 0);
        Assert.True(Module1.bsp(str, Low.Text("ab\u0080")) < 0);
        Assert.Equal(0, Module1.bsp(str, 1, 1, Low.Text("b"), 1));
    }

    [Fact]
    public void StringTakesItsOwnTextAcrossAMoveToTheHeap()
    {
        std.eh* str = Low.Str("hello world");
        Module1.bsc(str, str);
        Module1.buo(str, str, 6, 0xffffffff);
        Assert.Equal("world", Low.Read(str));
        Module1.bse(str, str);
        Module1.bse(str, str);
        Assert.Equal("worldworldworldworld", Low.Read(str));
        std.aw begin;
        Module1.bse(str, Module1.bsv(Module1.bsh(str, &begin)) + 15);
        Assert.Equal("worldworldworldworldworld", Low.Read(str));
        Module1.ctb(str, Low.Str("x"));
        Assert.Equal("x", Low.Read(str));
    }

    [Fact]
    public void TwoByteStringCopiesPastItsInlineBuffer()
    {
        const string text = "twelve chars";
        short* chars = (short*)Module1.csd((uint)(2 * (text.Length + 1)));
        for (int i = 0; i < text.Length; i++)
        {
            chars[i] = (short)text[i];
        }
        int source = (int)Module1.csd(24u);
        *(int*)source = (int)chars;
        *(int*)(source + 16) = text.Length;
        *(int*)(source + 20) = text.Length;

        std.es* copy = Module1.bsq((std.es*)Module1.csd(24u), (std.es*)source);
        Assert.Equal((uint)text.Length, Module1.bss(copy));
        Assert.True(Capacity(copy) >= 8u);
        Assert.Equal(text + "\0", new string((char*)*(int*)copy, 0, text.Length + 1));
        Module1.bsr(copy);
        Assert.Equal(0u, Module1.bss(copy));
        Assert.Equal(7u, Capacity(copy));
    }
}
