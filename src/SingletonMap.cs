internal partial class Module1
{
    // The map is a list of entries from @new: the next entry +0, the name (std.@string) +4 and the
    // ref_count_ptr +28.

    /// <summary>
    /// The named entry's ref_count_ptr, or null when the name is absent.
    /// </summary>
    internal static unsafe boost.interprocess.ipcdetail.ref_count_ptr* NamedEntryFind(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map, sbyte* name)
    {
        for (int entry = *(int*)map; entry != 0; entry = *(int*)entry)
        {
            if (StringCompare((std.@string*)(entry + 4), name) == 0)
            {
                return (boost.interprocess.ipcdetail.ref_count_ptr*)(entry + 28);
            }
        }
        return null;
    }

    /// <summary>
    /// Stores a copy of @ref under the name and returns the stored one. A name already there keeps
    /// its entry, which is returned.
    /// </summary>
    internal static unsafe boost.interprocess.ipcdetail.ref_count_ptr* NamedEntryInsert(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map, sbyte* name, boost.interprocess.ipcdetail.ref_count_ptr* @ref)
    {
        boost.interprocess.ipcdetail.ref_count_ptr* stored = NamedEntryFind(map, name);
        if (stored == null)
        {
            int entry = (int)@new(36u);
            StringConstruct((std.@string*)(entry + 4), name);
            *(long*)(entry + 28) = *(long*)@ref;
            *(int*)entry = *(int*)map;
            *(int*)map = entry;
            stored = (boost.interprocess.ipcdetail.ref_count_ptr*)(entry + 28);
        }
        return stored;
    }

    /// <summary>
    /// Erases the named entry. True when the name was there.
    /// </summary>
    internal static unsafe bool NamedEntryErase(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map, sbyte* name)
    {
        for (int* link = (int*)map; *link != 0; link = (int*)*link)
        {
            int entry = *link;
            if (StringCompare((std.@string*)(entry + 4), name) == 0)
            {
                *link = *(int*)entry;
                StringDestroy((std.@string*)(entry + 4));
                delete(entry);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Frees every entry, leaving the empty map.
    /// </summary>
    internal static unsafe void SingletonMapDestroy(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map)
    {
        while (*(int*)map != 0)
        {
            int entry = *(int*)map;
            *(int*)map = *(int*)entry;
            StringDestroy((std.@string*)(entry + 4));
            delete(entry);
        }
    }
}
