/*
 * Runs the software tagging path. A mode 3 channel opens a named message queue, each send posts a
 * code with a millisecond timestamp, and the acquisition side opens the same queue by name and
 * receives until it reports none. The queue lives in a mapped region over a file standing for
 * shared memory, so tests also check the region's swap and close, the queue's capacity, and that
 * ST_Clear removes the object. The last test drives the condition and mutex words directly.
 */
using System;
using Xunit;
using boost.interprocess;
using boost.interprocess.ipcdetail;

public unsafe class SoftwareTaggingTests
{
    /// <summary>
    /// Each test gets its own queue name, so one test never reads the tags another left behind.
    /// </summary>
    static string NewName() => "tagging_test_" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// Drains the tags left in the queue and returns their codes in arrival order.
    /// </summary>
    static ulong[] ReadAll(string name)
    {
        int queue = Module1.AcquisitionOpen(Low.Text(name));
        Assert.NotEqual(0, queue);
        var codes = new System.Collections.Generic.List<ulong>();
        ulong code, time;
        while (Module1.AcquisitionReceive(queue, &code, &time))
        {
            codes.Add(code);
        }
        Module1.MessageQueueClose(queue);
        return codes.ToArray();
    }

    [Fact]
    public void TagsArriveInOrderWithTheirCodesAndTimes()
    {
        string name = NewName();
        // Times are milliseconds since the Unix epoch; each must lie between the clock readings
        // taken before and after the sends, and must not go backwards.
        ulong before = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        OVComm* comm = Low.Channel(3, name);
        Module1.SetTargetRowCode(comm, 5);
        Module1.SendTargetRow(comm, 1);
        Module1.SendNonTargetRow(comm, 2);
        Module1.SendClear(comm);
        Module1.SendMarker104(comm);
        ulong after = (ulong)DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        int queue = Module1.AcquisitionOpen(Low.Text(name));
        ulong code, time, last = before;
        // The codes are target row base 5 + 1 = 6, then non-target base 0 + 2 = 2, then 786 for
        // marker 104; SendClear posts nothing, and nothing follows.
        foreach (ulong expected in new ulong[] { 6, 2, 786 })
        {
            Assert.True(Module1.AcquisitionReceive(queue, &code, &time));
            Assert.Equal(expected, code);
            Assert.InRange(time, last, after);
            last = time;
        }
        Assert.False(Module1.AcquisitionReceive(queue, &code, &time));
        Module1.MessageQueueClose(queue);
        Module1.ST_Clear(Low.Text(name));
    }

    [Fact]
    public void FullQueueRefusesATagUntilOneIsRead()
    {
        string name = NewName();
        Low.Channel(3, name);
        // ST_TagNow takes no channel and posts to the queue the mode 3 channel opened; it succeeds
        // QueueMessages times, then returns false and drops 9999.
        for (ulong i = 0; i < Module1.QueueMessages; i++)
        {
            Assert.True(Module1.ST_TagNow(i));
        }
        Assert.False(Module1.ST_TagNow(9999));

        int queue = Module1.AcquisitionOpen(Low.Text(name));
        ulong code, time;
        // Reading the oldest tag, 0, frees one slot, so 5000 is accepted and lands last, after 1
        // through QueueMessages − 1.
        Assert.True(Module1.AcquisitionReceive(queue, &code, &time));
        Assert.Equal(0ul, code);
        Module1.MessageQueueClose(queue);
        Assert.True(Module1.ST_TagNow(5000));
        ulong[] codes = ReadAll(name);
        Assert.Equal(Module1.QueueMessages, codes.Length);
        Assert.Equal(1ul, codes[0]);
        Assert.Equal(5000ul, codes[^1]);
        Module1.ST_Clear(Low.Text(name));
    }

    [Fact]
    public void ClearRemovesTheQueueAndANewChannelStartsItEmpty()
    {
        string name = NewName();
        Low.Channel(3, name);
        Module1.ST_TagNow(1);
        // A second channel on the same name starts the queue empty, dropping the tag 1 posted
        // before.
        Low.Channel(3, name);
        Assert.Empty(ReadAll(name));

        // After ST_Clear the queue cannot be opened (0), and removing the shared memory again
        // gives false; clearing a name never created is accepted.
        Module1.ST_Clear(Low.Text(name));
        Assert.Equal(0, Module1.AcquisitionOpen(Low.Text(name)));
        Assert.False(Module1.SharedMemoryRemove(Low.Text(name)));
        Module1.ST_Clear(Low.Text(NewName()));
    }

    [Fact]
    public void RegionSwapsWholeAndIsUnmappedAndClosedOnce()
    {
        string name = NewName();
        // The opened queue block holds -1 in its first int, its name string at offset 8 and its
        // mapped region at offset 32. The view starts on a page and spans 32 bytes more than all
        // message slots.
        int queue = Module1.MessageQueueOpen(Low.Text(name), true);
        Assert.Equal(-1, *(int*)queue);
        Assert.Equal(name, Low.Read((std.@string*)(queue + 8)));
        mapped_region* region = (mapped_region*)(queue + 32);
        void* view = Module1.MappedRegionAddress(region);
        Assert.True(view != null && view == Module1.MappedRegionPageStart(region));
        Assert.Equal((uint)(32 + Module1.QueueMessages * Module1.QueueMessageSize), Module1.MappedRegionSize(region));

        mapped_region* other = Module1.MappedRegionConstruct((mapped_region*)Module1.@new((uint)sizeof(mapped_region)));
        // Swap moves the whole region: the source ends with no address and descriptor -1 at offset
        // 16, while the target holds the view, read_write mode at offset 12 and a live descriptor.
        Module1.MappedRegionSwap(other, region);
        Assert.True(Module1.MappedRegionAddress(region) == null);
        Assert.Equal(-1, *(int*)((int)region + 16));
        Assert.True(Module1.MappedRegionAddress(other) == view);
        Assert.Equal((int)mode_t.read_write, *(int*)((int)other + 12));
        Assert.NotEqual(-1, *(int*)((int)other + 16));

        // Close clears the address and descriptor, a second close on the emptied region is
        // accepted, and so is destroying the swapped-out one.
        Module1.MappedRegionClose(other);
        Assert.True(Module1.MappedRegionAddress(other) == null);
        Assert.Equal(-1, *(int*)((int)other + 16));
        Module1.MappedRegionClose(other);
        Module1.MappedRegionDestroy(region);
        Module1.MessageQueueClose(queue);
        // Remove reports true because the shared memory file still exists after the queue closed.
        Assert.True(Module1.SharedMemoryRemove(Low.Text(name)));
    }

    [Fact]
    public void NotifyPostsTheCommandOnlyWhenSomeoneWaitsAndUnlockFreesTheMutex()
    {
        int condition = (int)Module1.@new((uint)sizeof(spin_condition));
        // With no waiter recorded at offset 8, notifying leaves both the mutex word and the
        // command word at offset 4 at 0.
        Module1.SpinConditionNotifyOne((spin_condition*)condition);
        Assert.Equal(0, *(int*)condition);
        Assert.Equal(0, *(int*)(condition + 4));

        *(int*)(condition + 8) = 1;
        // One waiter at offset 8 makes notify post command 1 at offset 4 and return holding the
        // mutex, the condition's first int. MutexUnlock then sets that int back to 0.
        Module1.ConditionNotifyOne((interprocess_condition*)condition);
        Assert.Equal(1, *(int*)(condition + 4));
        Assert.Equal(1, *(int*)condition);

        Module1.MutexUnlock((interprocess_mutex*)condition);
        Assert.Equal(0, *(int*)condition);
    }
}
