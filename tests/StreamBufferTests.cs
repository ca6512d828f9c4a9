/*
 * Checks the string buffer's put-back and peek overrides on a hand-built buffer over "abcdef". The
 * get area is set with StreambufSetg, and the put-area start and write position are written at
 * offsets 16 and 20. Mode bits at offset 64 refuse changes to the text (Constant) or refuse
 * reading (NoRead).
 */
using Xunit;

public unsafe class StreamBufferTests
{
    const int Constant = 2, NoRead = 4;

    /// <summary>
    /// A buffer over "abcdef" reading from next to end, writing at written.
    /// </summary>
    static std.stringbuf* Buffer(int next, int end, int written, out int text)
    {
        text = (int)Module1.@new(8u);
        for (int i = 0; i < 6; i++)
        {
            *(byte*)(text + i) = (byte)('a' + i);
        }
        var buffer = (std.stringbuf*)Module1.@new((uint)sizeof(std.stringbuf));
        Module1.StreambufSetg((std.streambuf*)buffer, (sbyte*)text, (sbyte*)(text + next), text + end);
        *(int*)((int)buffer + 16) = text;
        *(int*)((int)buffer + 20) = text + written;
        return buffer;
    }

    [Fact]
    public void PutBackWritesTheSlotBeforeTheReadPosition()
    {
        // With the read position at 2, put-back writes 'x' over 'b' at index 1 and returns it.
        // Passing -1 returns 0 rather than a character, and the third put-back fails with -1.
        std.stringbuf* buffer = Buffer(2, 4, 4, out int text);
        Assert.Equal('x', Module1.StringbufPbackfail(buffer, 'x'));
        Assert.Equal((byte)'x', *(byte*)(text + 1));
        Assert.Equal(0, Module1.StringbufPbackfail(buffer, -1));
        Assert.Equal(-1, Module1.StringbufPbackfail(buffer, 'y'));

        buffer = Buffer(2, 4, 4, out text);
        *(int*)((int)buffer + 64) = Constant;
        // In Constant mode a character that differs from the one before the read position is
        // refused, while the same 'b' is accepted and only steps the read position back to index
        // 1.
        Assert.Equal(-1, Module1.StringbufPbackfail(buffer, 'x'));
        Assert.Equal('b', Module1.StringbufPbackfail(buffer, 'b'));
        Assert.Equal(text + 1, (int)Module1.StreambufGptr((std.streambuf*)buffer));
    }

    [Fact]
    public void PeekReadsInPlaceThenFollowsWhatWasWritten()
    {
        std.stringbuf* buffer = Buffer(1, 2, 2, out int text);
        *(byte*)(text + 1) = 0xff;
        // The byte 0xff comes back as 255, so it cannot be mistaken for -1; once the read position
        // reaches the end with nothing written beyond it, underflow gives -1.
        Assert.Equal(255, Module1.StringbufUnderflow(buffer));
        Module1.StreambufGbump((std.streambuf*)buffer, 1);
        Assert.Equal(-1, Module1.StringbufUnderflow(buffer));

        *(int*)((int)buffer + 20) = text + 5;
        // Moving the write position to 5 lets underflow extend the get end to 5, record that at
        // offset 60, and return 'c' at read position 2.
        Assert.Equal('c', Module1.StringbufUnderflow(buffer));
        Assert.Equal(text + 5, (int)Module1.StreambufEgptr((std.streambuf*)buffer));
        Assert.Equal(text + 5, *(int*)((int)buffer + 60));

        buffer = Buffer(2, 2, 5, out text);
        *(int*)((int)buffer + 64) = NoRead;
        // NoRead mode gives -1 even with written data ahead, and an empty get area also gives -1.
        Assert.Equal(-1, Module1.StringbufUnderflow(buffer));
        Module1.StreambufSetg((std.streambuf*)buffer, null, null, 0);
        Assert.Equal(-1, Module1.StringbufUnderflow(buffer));
    }
}
