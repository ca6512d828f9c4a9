using System.IO;
using Xunit;

public unsafe class ChannelTests
{
    /// <summary>
    /// Reads back the byte last written to Low.Port, which is where every mode 2 channel here
    /// sends.
    /// </summary>
    static int Port => Module1.Inp32(Low.Port);

    static OVComm* SerialChannel(out string path)
    {
        path = Path.GetTempFileName();
        return Low.Channel(4, path);
    }

    [Fact]
    public void ConstructorOpensTheChannelOfItsModeWithCodesAtZero()
    {
        // Low.Channel fills the block with 0xee before construction, so the zero results below
        // show the constructor clears the code slots; the int at offset 4 holds the port address.
        OVComm* parallel = Low.Channel(2);
        Assert.Equal(Low.Port, *(int*)((int)parallel + 4));
        // With the target row base at zero the port shows the offset alone: 0 + 5 = 5.
        Module1.SendTargetRow(parallel, 5);
        Assert.Equal(5, Port);
        Module1.SendStoredCode3(parallel);
        Assert.Equal(0, Port);

        OVComm* serial = SerialChannel(out string path);
        // Serial bytes append in order: the raw 9, then column base 0 plus 7.
        Module1.SendValue(serial, 9);
        Module1.SendTargetColumn(serial, 7);
        Assert.Equal(new byte[] { 9, 7 }, File.ReadAllBytes(path));

        // When the device cannot be opened, the int at offset 8 still points to a serial object
        // whose first int, its descriptor, is -1, and writing through that object returns -1.
        OVComm* missing = Low.Channel(4, "/nonexistent/serial");
        Assert.Equal(-1, *(int*)*(int*)((int)missing + 8));
        Assert.Equal(-1, Module1.SerialWrite(*(int*)((int)missing + 8), 1));
    }

    [Fact]
    public void TargetFlashesAddTheOffsetToTheirBaseAndUndoTheShift()
    {
        // Each send is base plus offset: 10 + 3 = 13 and 20 + 4 = 24. The shifted senders add 100
        // more, giving 113 and 124.
        OVComm* comm = Low.Channel(2);
        Module1.SetTargetRowCode(comm, 10);
        Module1.SetTargetColumnCode(comm, 20);
        Module1.SendTargetRow(comm, 3);
        Assert.Equal(13, Port);
        Module1.SendTargetColumn(comm, 4);
        Assert.Equal(24, Port);
        Module1.SendShiftedTargetRow(comm, 3);
        Assert.Equal(113, Port);
        Module1.SendShiftedTargetColumn(comm, 4);
        Assert.Equal(124, Port);
        // SendRow with the target flag gives 10 + 1 = 11 even after the shifted sends, and the
        // slots at offsets 12 and 16 still hold 10 and 20, so the shift changes only the value
        // sent.
        Module1.SendRow(comm, 1, true);
        Assert.Equal(11, Port);
        Module1.SendColumn(comm, 1, true);
        Assert.Equal(21, Port);
        Assert.Equal(10, *(int*)((int)comm + 12));
        Assert.Equal(20, *(int*)((int)comm + 16));
    }

    [Fact]
    public void FlagsPickTheTargetFirstThenTheShiftedTargetThenTheNonTarget()
    {
        OVComm* comm = Low.Channel(2);
        Module1.SetTargetRowCode(comm, 10);
        Module1.SetTargetColumnCode(comm, 20);
        Module1.SetNonTargetRowCode(comm, 30);
        Module1.SetNonTargetColumnCode(comm, 40);
        // A true target flag wins whatever the second flag is: 11. Target false with shift true
        // gives target base plus 100: 10 + 100 + 1 = 111. Both false use the non-target base: 30 +
        // 1 = 31. Columns follow the same order with 20 and 40.
        Module1.SendRow(comm, 1, true, true);
        Assert.Equal(11, Port);
        Module1.SendRow(comm, 1, false, true);
        Assert.Equal(111, Port);
        Module1.SendRow(comm, 1, false, false);
        Assert.Equal(31, Port);
        Module1.SendColumn(comm, 1, true, true);
        Assert.Equal(21, Port);
        Module1.SendColumn(comm, 1, false, true);
        Assert.Equal(121, Port);
        Module1.SendColumn(comm, 1, false, false);
        Assert.Equal(41, Port);
        Assert.Equal(10, *(int*)((int)comm + 12));
        Assert.Equal(20, *(int*)((int)comm + 16));
    }

    [Fact]
    public void NonTargetFlashesUseTheirOwnBases()
    {
        OVComm* comm = Low.Channel(2);
        Module1.SetNonTargetRowCode(comm, 30);
        Module1.SetNonTargetColumnCode(comm, 40);
        // Non-target bases work like target ones: 30 + 2 = 32 and 40 + 2 = 42, and SendRow and
        // SendColumn with the flag false reach the same bases.
        Module1.SendNonTargetRow(comm, 2);
        Assert.Equal(32, Port);
        Module1.SendNonTargetColumn(comm, 2);
        Assert.Equal(42, Port);
        Module1.SendRow(comm, 5, false);
        Assert.Equal(35, Port);
        Module1.SendColumn(comm, 5, false);
        Assert.Equal(45, Port);
    }

    [Fact]
    public void RawValueGoesAsGivenAndClearWritesZero()
    {
        OVComm* comm = Low.Channel(2);
        Module1.SetTargetRowCode(comm, 10);
        // SendValue ignores the code slots, so 77 arrives unchanged although the target row base
        // is 10.
        Module1.SendValue(comm, 77);
        Assert.Equal(77, Port);
        Module1.SendClear(comm);
        Assert.Equal(0, Port);
    }

    [Fact]
    public void ModeOneSendsTheTwoBitProtocolWhateverTheCodes()
    {
        // In mode 1 the target row sends 128 and the non-target row sends 0x40, ignoring bases 10
        // and 30 and the offset 3; SendValue also gives 128.
        OVComm* comm = Low.Channel(1);
        Module1.SetTargetRowCode(comm, 10);
        Module1.SetNonTargetRowCode(comm, 30);
        Module1.SendTargetRow(comm, 3);
        Assert.Equal(128, Port);
        Module1.SendNonTargetRow(comm, 3);
        Assert.Equal(0x40, Port);
        Module1.SendValue(comm, 5);
        Assert.Equal(128, Port);
        // The port still shows 128 after stored code 2 and marker 104; only SendClear brings it to
        // 0.
        Module1.SendStoredCode2(comm);
        Module1.SendMarker104(comm);
        Assert.Equal(128, Port);
        Module1.SendClear(comm);
        Assert.Equal(0, Port);
    }

    [Fact]
    public void SerialPortKeepsTheLowByteWhateverTheMode()
    {
        OVComm* comm = SerialChannel(out string path);
        // Only the low byte reaches the device: 300 becomes 44 (300 − 256), 0x1ff becomes 0xff,
        // and clear writes 0.
        Module1.SendValue(comm, 300);
        Module1.SendSerialByte(comm, 0x1ff);
        Module1.SendClear(comm);
        Assert.Equal(new byte[] { 44, 0xff, 0 }, File.ReadAllBytes(path));

        // Copying the serial object pointer at offset 8 into a parallel channel makes
        // SendSerialByte write to the file, appending 5 as the fourth byte, so it follows that
        // pointer whatever the mode.
        OVComm* parallel = Low.Channel(2);
        *(int*)((int)parallel + 8) = *(int*)((int)comm + 8);
        Module1.SendSerialByte(parallel, 5);
        Assert.Equal(5, File.ReadAllBytes(path)[3]);
    }

    [Fact]
    public void MarkersSendTheirFixedNumbers()
    {
        OVComm* comm = Low.Channel(2);
        // The nine markers send 0x68 through 0x70 in order, one apart, and marker 107 sends 0x6b
        // in mode 1 too.
        var markers = new delegate*<OVComm*, void>[] { &Module1.SendMarker104, &Module1.SendMarker105, &Module1.SendMarker106,
            &Module1.SendMarker107, &Module1.SendMarker108, &Module1.SendMarker109, &Module1.SendMarker110, &Module1.SendMarker111, &Module1.SendMarker112 };
        for (int i = 0; i < markers.Length; i++)
        {
            markers[i](comm);
            Assert.Equal(0x68 + i, Port);
        }
        OVComm* twoBit = Low.Channel(1);
        Module1.SendMarker107(twoBit);
        Assert.Equal(0x6b, Port);
    }

    [Fact]
    public void EachSetterFillsTheSlotItsSenderReads()
    {
        OVComm* comm = Low.Channel(2);
        var setters = new delegate*<OVComm*, int, void>[] { &Module1.SetTargetRowCode, &Module1.SetTargetColumnCode, &Module1.SetNonTargetRowCode,
            &Module1.SetNonTargetColumnCode, &Module1.SetStoredCode1, &Module1.SetStoredCode2, &Module1.SetStoredCode3, &Module1.SetStoredCode4 };
        for (int i = 0; i < setters.Length; i++)
        {
            // Slots get 11, 22 and so on up to 88 in setter order, so each value sent names its
            // slot: stored codes 1 to 4 give 55 to 88, and the four bases with offset 0 give 11 to
            // 44.
            setters[i](comm, 11 * (i + 1));
        }
        var senders = new delegate*<OVComm*, void>[] { &Module1.SendStoredCode1, &Module1.SendStoredCode2, &Module1.SendStoredCode3, &Module1.SendStoredCode4 };
        int[] expected = { 55, 66, 77, 88 };
        for (int i = 0; i < senders.Length; i++)
        {
            senders[i](comm);
            Assert.Equal(expected[i], Port);
        }
        Module1.SendTargetRow(comm, 0);
        Assert.Equal(11, Port);
        Module1.SendTargetColumn(comm, 0);
        Assert.Equal(22, Port);
        Module1.SendNonTargetRow(comm, 0);
        Assert.Equal(33, Port);
        Module1.SendNonTargetColumn(comm, 0);
        Assert.Equal(44, Port);
    }

    [Fact]
    public void LowestScoresPickTheRowAndTheColumnKeepingTheFirstOnATie()
    {
        // Five doubles from operator new; with 3 rows and 2 columns the picks show the first three
        // are row scores and the last two are column scores.
        double* scores = (double*)Module1.@new(8 * 5);
        double[] values = { 5, 2, 7, 4, 1 };
        for (int i = 0; i < values.Length; i++)
        {
            scores[i] = values[i];
        }
        // Rows {5, 2, 7} pick index 1 and columns {4, 1} pick index 1, with a null first argument;
        // the returned block is released with delete.
        int* picked = Module1.PickLowestRowAndColumn(null, 3, 2, scores);
        Assert.Equal(1, picked[0]);
        Assert.Equal(1, picked[1]);
        Module1.delete(picked);

        // Now rows {2, 2, 7} and columns {4, 4} both tie, and the first index, 0, is kept for
        // each.
        scores[0] = 2;
        scores[4] = 4;
        picked = Module1.PickLowestRowAndColumn(null, 3, 2, scores);
        Assert.Equal(0, picked[0]);
        Assert.Equal(0, picked[1]);
        Module1.delete(picked);
    }

    [Fact]
    public void ReleasingTheSerialPortClosesTheDevice()
    {
        OVComm* comm = SerialChannel(out string path);
        // The int at offset 8 of the channel is the serial object's address.
        serialib* port = (serialib*)*(int*)((int)comm + 8);
        // SerialRelease with 0 returns the same pointer and leaves the object in place with its
        // descriptor set to -1, so a later write returns -1 and the file stays empty.
        Assert.True(port == Module1.SerialRelease(port, 0));
        Assert.Equal(-1, *(int*)port);
        Assert.Equal(-1, Module1.SerialWrite((int)port, 1));
        Assert.Empty(File.ReadAllBytes(path));
        Module1.SerialRelease(port, 1);
    }
}
