/*
 * Exercises the name-keyed map of reference-counted pointers. Insert keeps an existing entry for a
 * name, find gives the stored entry or null, and erase reports whether anything was removed.
 * Delete frees every entry and leaves the map empty. Entries are built by hand as a pointer
 * followed by a count.
 */
using Xunit;
using boost.interprocess.ipcdetail;
using boost.interprocess.ipcdetail.intermodule_singleton_helpers;

public unsafe class SingletonMapTests
{
    /// <summary>
    /// Pointer at offset 0, count at offset 4.
    /// </summary>
    static ref_count_ptr* Ref(int pointer, int count)
    {
        int @ref = (int)Module1.@new((uint)sizeof(ref_count_ptr));
        *(int*)@ref = pointer;
        *(int*)(@ref + 4) = count;
        return (ref_count_ptr*)@ref;
    }

    [Fact]
    public void NamedEntriesAreFoundInsertedAndErased()
    {
        var map = (windows_semaphore_based_map*)Module1.@new((uint)sizeof(windows_semaphore_based_map));
        Assert.True(Module1.SingletonMapFind(map, Low.Text("first")) == null);
        ref_count_ptr* stored = Module1.SingletonMapInsert(map, Low.Text("first"), Ref(0x1000, 1));
        Module1.SingletonMapInsert(map, Low.Text("second"), Ref(0x2000, 2));
        // Inserting an existing name returns the entry already stored and keeps its values, which
        // stay 0x1000 and 1 below rather than 0x3000 and 3.
        Assert.True(stored == Module1.SingletonMapInsert(map, Low.Text("first"), Ref(0x3000, 3)));

        ref_count_ptr* first = Module1.SingletonMapFind(map, Low.Text("first"));
        ref_count_ptr* second = Module1.SingletonMapFind(map, Low.Text("second"));
        Assert.Equal((0x1000, 1), (*(int*)first, *(int*)((int)first + 4)));
        Assert.Equal((0x2000, 2), (*(int*)second, *(int*)((int)second + 4)));

        // Erase gives true once and false for a missing name, and leaves the other entry at the
        // same address.
        Assert.True(Module1.SingletonMapErase(map, Low.Text("first")));
        Assert.True(Module1.SingletonMapFind(map, Low.Text("first")) == null);
        Assert.False(Module1.SingletonMapErase(map, Low.Text("first")));
        Assert.True(second == Module1.SingletonMapFind(map, Low.Text("second")));
    }

    [Fact]
    public void DestroyingAMapFreesEveryEntry()
    {
        var map = (windows_semaphore_based_map*)Module1.@new((uint)sizeof(windows_semaphore_based_map));
        Module1.SingletonMapInsert(map, Low.Text("first"), Ref(1, 1));
        Module1.SingletonMapInsert(map, Low.Text("second"), Ref(2, 1));
        // After delete the first int is 0 and lookups give null; a null map is accepted.
        Module1.SingletonMapDelete(map);
        Assert.Equal(0, *(int*)map);
        Assert.True(Module1.SingletonMapFind(map, Low.Text("second")) == null);
        Module1.SingletonMapDelete(null);
    }
}
