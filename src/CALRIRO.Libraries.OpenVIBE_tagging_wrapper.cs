internal partial class Module1
{
    /// <summary>
    /// The finally releases the block only when SingletonMapDestroy throws. A null address and a
    /// normal return both set destroyed, so neither reaches delete.
    /// </summary>
    internal static unsafe void SingletonMapDelete(void* addr)
    {
        // The pointer is cast before the try so that SingletonMapDestroy and the delete in the
        // finally block get the same typed map pointer.
        boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map = (boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map*)addr;
        bool destroyed = false;
        try
        {
            if (addr == null)
            {
                destroyed = true;
            }
            else
            {
                SingletonMapDestroy(map);
                destroyed = true;
            }
        }
        finally
        {
            if (!destroyed)
            {
                delete(map, addr);
            }
        }
    }

    /// <summary>
    /// Nothing is written into logic and map is not read; the method only hands back the pointer it
    /// was given.
    /// </summary>
    internal static unsafe boost.interprocess.ipcdetail.intermodule_singleton_helpers.thread_safe_global_map_dependant.unlink_map_logic* UnlinkMapLogicConstruct(boost.interprocess.ipcdetail.intermodule_singleton_helpers.thread_safe_global_map_dependant.unlink_map_logic* logic,boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map)
    {
        return logic;
    }

    /// <summary>
    /// The lookup result comes from NamedEntryFind unchanged, with the same map and name.
    /// </summary>
    internal static unsafe boost.interprocess.ipcdetail.ref_count_ptr* SingletonMapFind(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map,sbyte* name)
    {
        return NamedEntryFind(map, name);
    }

    internal static unsafe boost.interprocess.ipcdetail.ref_count_ptr* SingletonMapInsert(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map,sbyte* name,boost.interprocess.ipcdetail.ref_count_ptr* @ref)
    {
        return NamedEntryInsert(map, name, @ref);
    }

    /// <summary>
    /// The bool comes straight from NamedEntryErase.
    /// </summary>
    internal static unsafe bool SingletonMapErase(boost.interprocess.ipcdetail.intermodule_singleton_helpers.windows_semaphore_based_map* map,sbyte* name)
    {
        return NamedEntryErase(map, name);
    }

    /// <summary>
    /// The object is laid out as a handle word at +0, a word at +4 set to int.MinValue, and an
    /// embedded string at +8. The handle is set to -1, the empty marker that SharedMemoryClose
    /// tests as 0xffffffff.
    /// </summary>
    internal static unsafe boost.interprocess.shared_memory_object* SharedMemoryConstruct(boost.interprocess.shared_memory_object* memory)
    {
        *(int*)memory = -1;
        *(int*)((int)memory + 4) = int.MinValue;
        // The embedded string gets the same three writes as StringConstruct(str): capacity 15 at
        // +20, size 0 at +16 and a zero first byte. This leaves it empty in its inline buffer.
        std.@string* name = (std.@string*)((byte*)memory + 8);
        *(int*)((int)name + 20) = 0xf;
        *(int*)((int)name + 16) = 0;
        *(sbyte*)name = 0;
        return memory;
    }

    /// <summary>
    /// The handle word is compared as unsigned, so the -1 written by SharedMemoryConstruct reads as
    /// 0xffffffff and skips CloseHandle.
    /// </summary>
    internal static unsafe void SharedMemoryClose(boost.interprocess.shared_memory_object* memory)
    {
        uint handle = (uint)*(int*)memory;
        if (handle != 0xffffffff)
        {
            // After closing, the word is reset to -1, so a second call finds the empty marker and
            // does nothing.
            CloseHandle(handle);
            *(int*)memory = -1;
        }
    }

    /// <summary>
    /// The body is empty, so destroying a spin mutex frees nothing and changes no memory.
    /// </summary>
    internal static unsafe void SpinMutexDestroy(boost.interprocess.ipcdetail.spin_mutex* mutex)
    {
    }

    /// <summary>
    /// Nothing is read from source; the call returns target with its contents unchanged.
    /// </summary>
    internal static unsafe std.tr1.fj* bpn(std.tr1.fj* target,std.tr1.fj* source)
    {
        return target;
    }

    /// <summary>
    /// No fields are set; the pointer is returned as given.
    /// </summary>
    internal static unsafe std.tr1._Ignore* IgnoreConstruct(std.tr1._Ignore* ignore)
    {
        return ignore;
    }

    /// <summary>
    /// value is not stored, so DummyConstptrGet cannot hand it back later.
    /// </summary>
    internal static unsafe boost.intrusive.detail.dummy_constptr* DummyConstptrConstruct(boost.intrusive.detail.dummy_constptr* pointer,void* value)
    {
        return pointer;
    }

    /// <summary>
    /// Returns null whatever was passed to DummyConstptrConstruct.
    /// </summary>
    internal static unsafe void* DummyConstptrGet(boost.intrusive.detail.dummy_constptr* pointer)
    {
        return null;
    }

    /// <summary>
    /// Only the first 32-bit word is copied, which is the whole of the iterator as these helpers
    /// treat it.
    /// </summary>
    internal static unsafe boost.container.container_detail.ch.const_iterator* ConstIteratorAssign(boost.container.container_detail.ch.const_iterator* target,boost.container.container_detail.ch.const_iterator* source)
    {
        *(int*)target = *(int*)source;
        return target;
    }

    /// <summary>
    /// The region layout, as MappedRegionSwap names it, is: address at +0, size at +4, page offset
    /// at +8, mode at +12 and handle at +16. An address of 0 and a handle of -1 mark the parts as
    /// already released.
    /// </summary>
    internal static unsafe void MappedRegionClose(boost.interprocess.mapped_region* region)
    {
        uint baseAddress = (uint)*(int*)region;
        if (baseAddress != 0)
        {
            // The view is unmapped from address minus page offset, the same page start that
            // MappedRegionPageStart returns. For example, address 0x10010 with offset 0x10 unmaps
            // 0x10000. The address is then zeroed, so a repeat call skips this step.
            UnmapViewOfFile((int)baseAddress - *(int*)((int)region + 8));
            *(int*)region = 0;
        }
        // The handle is checked on its own, so a region whose view is already gone can still have
        // its handle closed.
        uint handle = (uint)*(int*)((int)region + 16);
        if (handle != 0xffffffff)
        {
            CloseHandle(handle);
            *(int*)((int)region + 16) = -1;
        }
    }

    /// <summary>
    /// Reads the size word at +4. MappedRegionClose and MappedRegionDestroy do not reset it.
    /// </summary>
    internal static unsafe uint MappedRegionSize(boost.interprocess.mapped_region* region)
    {
        return (uint)*(int*)((int)region + 4);
    }

    /// <summary>
    /// Returns the user-visible address at +0, which is 0 for a new region or one whose view was
    /// unmapped.
    /// </summary>
    internal static unsafe void* MappedRegionAddress(boost.interprocess.mapped_region* region)
    {
        return (void*)*(int*)region;
    }

    /// <summary>
    /// Subtracts the page offset at +8 from the address at +0. A freshly constructed region has
    /// both set to 0, so the result is null.
    /// </summary>
    internal static unsafe void* MappedRegionPageStart(boost.interprocess.mapped_region* region)
    {
        return (void*)(*(int*)region - *(int*)((int)region + 8));
    }

    /// <summary>
    /// The fields start as address 0, size 0, offset 0, int.MinValue at +12 and handle -1. These
    /// are the empty markers that the close and destroy paths test.
    /// </summary>
    internal static unsafe boost.interprocess.mapped_region* MappedRegionConstruct(boost.interprocess.mapped_region* region)
    {
        *(int*)region = 0;
        *(int*)((int)region + 4) = 0;
        *(int*)((int)region + 8) = 0;
        *(int*)((int)region + 12) = int.MinValue;
        *(int*)((int)region + 16) = -1;
        return region;
    }

    /// <summary>
    /// Runs the same two guarded steps as MappedRegionClose. Calling it after MappedRegionClose
    /// finds both markers already reset and does nothing.
    /// </summary>
    internal static unsafe void MappedRegionDestroy(boost.interprocess.mapped_region* region)
    {
        uint baseAddress = (uint)*(int*)region;
        if (baseAddress != 0)
        {
            UnmapViewOfFile((int)baseAddress - *(int*)((int)region + 8));
            *(int*)region = 0;
        }
        uint handle = (uint)*(int*)((int)region + 16);
        if (handle != 0xffffffff)
        {
            CloseHandle(handle);
            *(int*)((int)region + 16) = -1;
        }
    }

    /// <summary>
    /// Each of the five words is exchanged in turn through a temporary. No handle is closed or
    /// duplicated, so whichever region ends up holding a mapping and handle is the one a later
    /// destroy releases.
    /// </summary>
    internal static unsafe void MappedRegionSwap(boost.interprocess.mapped_region* region,boost.interprocess.mapped_region* other)
    {
        void* address = (void*)*(int*)region;
        *(int*)region = *(int*)other;
        *(int*)other = (int)address;
        uint size = (uint)*(int*)((int)region + 4);
        *(int*)((int)region + 4) = *(int*)((int)other + 4);
        *(int*)((int)other + 4) = (int)size;
        uint pageOffset = (uint)*(int*)((int)region + 8);
        *(int*)((int)region + 8) = *(int*)((int)other + 8);
        *(int*)((int)other + 8) = (int)pageOffset;
        boost.interprocess.mode_t mode = (boost.interprocess.mode_t)(*(int*)((int)region + 12));
        *(int*)((int)region + 12) = *(int*)((int)other + 12);
        *(int*)((int)other + 12) = (int)mode;
        void* handle = (void*)*(int*)((int)region + 16);
        *(int*)((int)region + 16) = *(int*)((int)other + 16);
        *(int*)((int)other + 16) = (int)handle;
    }

    /// <summary>
    /// Only reinterprets the pointer, treating the interprocess_mutex as starting with a
    /// spin_mutex; MutexUnlock relies on the same cast.
    /// </summary>
    internal static unsafe boost.interprocess.ipcdetail.spin_mutex* MutexInternal(boost.interprocess.interprocess_mutex* mutex)
    {
        return (boost.interprocess.ipcdetail.spin_mutex*)mutex;
    }

    /// <summary>
    /// Empty like SpinMutexDestroy, so no cleanup happens for this mutex.
    /// </summary>
    internal static unsafe void MutexDestroy(boost.interprocess.interprocess_mutex* mutex)
    {
    }

    /// <summary>
    /// Unlocking goes through the spin mutex at the same address, using the cast that MutexInternal
    /// returns.
    /// </summary>
    internal static unsafe void MutexUnlock(boost.interprocess.interprocess_mutex* mutex)
    {
        SpinMutexUnlock((boost.interprocess.ipcdetail.spin_mutex*)mutex);
    }

    /// <summary>
    /// Empty body; nothing is released for the condition.
    /// </summary>
    internal static unsafe void SpinConditionDestroy(boost.interprocess.ipcdetail.spin_condition* condition)
    {
    }

    /// <summary>
    /// Passes the constant 1 to the shared SpinConditionNotify routine, the same value
    /// ConditionNotifyOne passes.
    /// </summary>
    internal static unsafe void SpinConditionNotifyOne(boost.interprocess.ipcdetail.spin_condition* condition)
    {
        SpinConditionNotify(condition, 1);
    }

    /// <summary>
    /// Empty body, matching SpinConditionDestroy.
    /// </summary>
    internal static unsafe void ConditionDestroy(boost.interprocess.interprocess_condition* condition)
    {
    }

    /// <summary>
    /// Treats the interprocess condition as a spin_condition at the same address and notifies with
    /// 1.
    /// </summary>
    internal static unsafe void ConditionNotifyOne(boost.interprocess.interprocess_condition* condition)
    {
        SpinConditionNotify((boost.interprocess.ipcdetail.spin_condition*)condition, 1);
    }

    /// <summary>
    /// Removal is delegated to SharedMemoryRemove with qname as given.
    /// </summary>
    internal static unsafe void ST_Clear(sbyte* qname)
    {
        SharedMemoryRemove(qname);
    }

    /// <summary>
    /// OVComm is read as raw words: mode at +0, a parallel argument at +4, a serial argument at +8,
    /// and code bases from +12 on. Mode 1 writes the fixed 128 in parallel, mode 2 writes the code
    /// in parallel, mode 4 writes it on serial, and mode 3 passes it to ST_TagNow. Any other mode
    /// sends nothing.
    /// </summary>
    internal static unsafe void SendTargetRow(OVComm* comm,int offset)
    {
        // The code is the target row base plus offset. For example, a base of 10 and an offset of
        // 3 give 13, which modes 2, 3 and 4 send. It is computed even in mode 1, which ignores it.
        int code = *(int*)((int)comm + 12) + offset;
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 128u);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)code);
        }
        else if (mode == 4)
        {
            // The sbyte cast keeps only the low 8 bits. A code of 300 (0x12C) goes out as 44
            // (0x2C).
            SerialWrite(*(int*)((int)comm + 8), (sbyte)code);
        }
        else if (mode == 3)
        {
            // The int is widened to ulong with sign extension, so a code of -1 reaches ST_TagNow
            // as 0xFFFFFFFFFFFFFFFF.
            ST_TagNow((ulong)code);
        }
    }

    /// <summary>
    /// Same dispatch as SendTargetRow, but the code is built from the column base at +16.
    /// </summary>
    internal static unsafe void SendTargetColumn(OVComm* comm,int offset)
    {
        int code = *(int*)((int)comm + 16) + offset;
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 128u);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)code);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), (sbyte)code);
        }
        else if (mode == 3)
        {
            ST_TagNow((ulong)code);
        }
    }

    /// <summary>
    /// Adds 100 to the row base for one send and then takes it off again. A base of 10 and an
    /// offset of 3 send 113 while leaving the stored base at 10 afterwards.
    /// </summary>
    internal static unsafe void SendShiftedTargetRow(OVComm* comm,int offset)
    {
        *(int*)((int)comm + 12) = *(int*)((int)comm + 12) + 100;
        // In mode 1 the shift has no visible effect, because SendTargetRow sends 128 there
        // whatever the code.
        SendTargetRow(comm, offset);
        *(int*)((int)comm + 12) = *(int*)((int)comm + 12) - 100;
    }

    /// <summary>
    /// Same 100 shift as SendShiftedTargetRow, applied to the base at +16.
    /// </summary>
    internal static unsafe void SendShiftedTargetColumn(OVComm* comm,int offset)
    {
        *(int*)((int)comm + 16) = *(int*)((int)comm + 16) + 100;
        // The base at +16 is shifted only around this call; the shift is taken off again on the
        // next line.
        SendTargetColumn(comm, offset);
        *(int*)((int)comm + 16) = *(int*)((int)comm + 16) - 100;
    }

    /// <summary>
    /// Non-target form of SendTargetRow. It reads the base at +20, and mode 1 sends 0x40 instead of
    /// 128.
    /// </summary>
    internal static unsafe void SendNonTargetRow(OVComm* comm,int offset)
    {
        // A base of 20 with an offset of 2 gives 22, which modes 2, 3 and 4 send unchanged.
        int code = *(int*)((int)comm + 20) + offset;
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x40);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)code);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), (sbyte)code);
        }
        else if (mode == 3)
        {
            ST_TagNow((ulong)code);
        }
    }

    /// <summary>
    /// Non-target form of SendTargetColumn. It reads the base at +24, and mode 1 sends 0x40.
    /// </summary>
    internal static unsafe void SendNonTargetColumn(OVComm* comm,int offset)
    {
        // A column base of 30 with an offset of 5 gives 35 for modes 2, 3 and 4.
        int code = *(int*)((int)comm + 24) + offset;
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x40);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)code);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), (sbyte)code);
        }
        else if (mode == 3)
        {
            ST_TagNow((ulong)code);
        }
    }

    /// <summary>
    /// value is sent as given, with no base added. Mode 1 still writes the fixed 128 instead of
    /// value.
    /// </summary>
    internal static unsafe void SendValue(OVComm* comm,int value)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 128u);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)value);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), (sbyte)value);
        }
        else if (mode == 3)
        {
            ST_TagNow((ulong)value);
        }
    }

    /// <summary>
    /// Writes 0 in modes 1, 2 and 4. Mode 3 sends nothing here, because ST_TagNow is not called.
    /// </summary>
    internal static unsafe void SendClear(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0);
        }
    }

    /// <summary>
    /// Sends the stored code at +36. Unlike SendStoredCode1, SendStoredCode2 and SendStoredCode4,
    /// mode 1 sends it too.
    /// </summary>
    internal static unsafe void SendStoredCode3(OVComm* comm)
    {
        // The same stored word at +36 is sent in every mode, so this is the one stored-code sender
        // that is not silent in mode 1.
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)*(int*)((int)comm + 36));
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), (uint)*(int*)((int)comm + 36));
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), (sbyte)*(int*)((int)comm + 36));
        }
        else if (mode == 3)
        {
            ST_TagNow((ulong)*(int*)((int)comm + 36));
        }
    }

    /// <summary>
    /// Sends the word at +32 that SetStoredCode2 writes. Mode 1, like any unknown mode, sends
    /// nothing.
    /// </summary>
    internal static unsafe void SendStoredCode2(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), (uint)*(int*)((int)comm + 32));
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), (sbyte)*(int*)((int)comm + 32));
            }
            else if (mode == 3)
            {
                ST_TagNow((ulong)*(int*)((int)comm + 32));
            }
        }
    }

    /// <summary>
    /// Sends the word at +28 that SetStoredCode1 writes, in modes 2, 3 and 4 only.
    /// </summary>
    internal static unsafe void SendStoredCode1(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), (uint)*(int*)((int)comm + 28));
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), (sbyte)*(int*)((int)comm + 28));
            }
            else if (mode == 3)
            {
                ST_TagNow((ulong)*(int*)((int)comm + 28));
            }
        }
    }

    /// <summary>
    /// Sends the word at +40 that SetStoredCode4 writes, in modes 2, 3 and 4 only.
    /// </summary>
    internal static unsafe void SendStoredCode4(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), (uint)*(int*)((int)comm + 40));
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), (sbyte)*(int*)((int)comm + 40));
            }
            else if (mode == 3)
            {
                ST_TagNow((ulong)*(int*)((int)comm + 40));
            }
        }
    }

    /// <summary>
    /// Parallel and serial get 0x68, which is 104, while mode 3 passes 786 to ST_TagNow instead.
    /// Mode 1 sends nothing.
    /// </summary>
    internal static unsafe void SendMarker104(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), 0x68);
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), 0x68);
            }
            else if (mode == 3)
            {
                ST_TagNow(786);
            }
        }
    }

    /// <summary>
    /// Parallel and serial get 0x69 (105), and mode 3 passes 781. Mode 1 is silent.
    /// </summary>
    internal static unsafe void SendMarker105(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), 0x69);
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), 0x69);
            }
            else if (mode == 3)
            {
                ST_TagNow(781);
            }
        }
    }

    /// <summary>
    /// Parallel and serial get 0x6a (106), and mode 3 passes 782. Mode 1 is silent.
    /// </summary>
    internal static unsafe void SendMarker106(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode != 1)
        {
            if (mode == 2)
            {
                ParallelWrite(*(int*)((int)comm + 4), 0x6a);
            }
            else if (mode == 4)
            {
                SerialWrite(*(int*)((int)comm + 8), 0x6a);
            }
            else if (mode == 3)
            {
                ST_TagNow(782);
            }
        }
    }

    /// <summary>
    /// Here the same number goes out in all four modes, unlike SendMarker104, SendMarker105 and
    /// SendMarker106.
    /// </summary>
    internal static unsafe void SendMarker107(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6b);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6b);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x6b);
        }
        else if (mode == 3)
        {
            ST_TagNow(107);
        }
    }

    /// <summary>
    /// Sends 0x6c, which is 108, in both parallel modes and on serial, and 108 to ST_TagNow in mode
    /// 3.
    /// </summary>
    internal static unsafe void SendMarker108(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6c);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6c);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x6c);
        }
        else if (mode == 3)
        {
            ST_TagNow(108);
        }
    }

    /// <summary>
    /// Sends 0x6d (109) on parallel and serial, and 109 in mode 3.
    /// </summary>
    internal static unsafe void SendMarker109(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6d);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6d);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x6d);
        }
        else if (mode == 3)
        {
            ST_TagNow(109);
        }
    }

    /// <summary>
    /// Sends 0x6e (110) on parallel and serial, and 110 in mode 3.
    /// </summary>
    internal static unsafe void SendMarker110(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6e);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6e);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x6e);
        }
        else if (mode == 3)
        {
            ST_TagNow(110);
        }
    }

    /// <summary>
    /// Sends 0x6f (111) on parallel and serial, and 111 in mode 3.
    /// </summary>
    internal static unsafe void SendMarker111(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6f);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x6f);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x6f);
        }
        else if (mode == 3)
        {
            ST_TagNow(111);
        }
    }

    /// <summary>
    /// Sends 0x70 (112) on parallel and serial, and 112 in mode 3.
    /// </summary>
    internal static unsafe void SendMarker112(OVComm* comm)
    {
        int mode = *(int*)comm;
        if (mode == 1)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x70);
        }
        else if (mode == 2)
        {
            ParallelWrite(*(int*)((int)comm + 4), 0x70);
        }
        else if (mode == 4)
        {
            SerialWrite(*(int*)((int)comm + 8), 0x70);
        }
        else if (mode == 3)
        {
            ST_TagNow(112);
        }
    }

    /// <summary>
    /// Writes to the serial argument at +8 without checking the mode, keeping only the low byte of
    /// input.
    /// </summary>
    internal static unsafe void SendSerialByte(OVComm* comm,int input)
    {
        SerialWrite(*(int*)((int)comm + 8), (sbyte)input);
    }

    /// <summary>
    /// The port is closed in every case, but its memory is freed only when bit 0 of flags is set.
    /// The returned pointer is the same address either way, so after a freeing call it must not be
    /// dereferenced.
    /// </summary>
    internal static unsafe void* SerialRelease(serialib* port,uint flags)
    {
        SerialClose(port);
        if ((flags & 1) != 0)
        {
            delete((void*)port);
        }
        return (void*)port;
    }

    /// <summary>
    /// Sets the target base at +12 that SendTargetRow adds to each offset.
    /// </summary>
    internal static unsafe void SetTargetRowCode(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 12) = newcode;
    }

    /// <summary>
    /// Sets the target base at +16 that SendTargetColumn adds to each offset.
    /// </summary>
    internal static unsafe void SetTargetColumnCode(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 16) = newcode;
    }

    /// <summary>
    /// Sets the non-target base at +20 that SendNonTargetRow uses.
    /// </summary>
    internal static unsafe void SetNonTargetRowCode(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 20) = newcode;
    }

    /// <summary>
    /// Sets the non-target base at +24 that SendNonTargetColumn uses.
    /// </summary>
    internal static unsafe void SetNonTargetColumnCode(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 24) = newcode;
    }

    /// <summary>
    /// Stores the code that SendStoredCode1 later sends from +28.
    /// </summary>
    internal static unsafe void SetStoredCode1(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 28) = newcode;
    }

    /// <summary>
    /// Stores the code that SendStoredCode2 later sends from +32.
    /// </summary>
    internal static unsafe void SetStoredCode2(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 32) = newcode;
    }

    /// <summary>
    /// Stores the code that SendStoredCode3 sends from +36, including in mode 1.
    /// </summary>
    internal static unsafe void SetStoredCode3(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 36) = newcode;
    }

    /// <summary>
    /// Stores the code that SendStoredCode4 later sends from +40.
    /// </summary>
    internal static unsafe void SetStoredCode4(OVComm* comm,int newcode)
    {
        *(int*)((int)comm + 40) = newcode;
    }

    /// <summary>
    /// code is an offset added to the target or non-target row base, depending on isTarget.
    /// </summary>
    internal static unsafe void SendRow(OVComm* comm,int code,bool isTarget)
    {
        if (isTarget)
        {
            SendTargetRow(comm, code);
        }
        else
        {
            SendNonTargetRow(comm, code);
        }
    }

    /// <summary>
    /// code is an offset added to the column base at +16 or +24, depending on isTarget.
    /// </summary>
    internal static unsafe void SendColumn(OVComm* comm,int code,bool isTarget)
    {
        if (isTarget)
        {
            SendTargetColumn(comm, code);
        }
        else
        {
            SendNonTargetColumn(comm, code);
        }
    }

    /// <summary>
    /// isTarget1 takes priority. isTarget2 alone sends the target code shifted by 100, as
    /// SendShiftedTargetRow does.
    /// Neither flag sends the non-target code.
    /// </summary>
    internal static unsafe void SendRow(OVComm* comm,int code,bool isTarget1,bool isTarget2)
    {
        if (isTarget1)
        {
            SendTargetRow(comm, code);
        }
        else if (isTarget2)
        {
            *(int*)((int)comm + 12) = *(int*)((int)comm + 12) + 100;
            SendTargetRow(comm, code);
            *(int*)((int)comm + 12) = *(int*)((int)comm + 12) - 100;
        }
        else
        {
            SendNonTargetRow(comm, code);
        }
    }

    /// <summary>
    /// Same priority and 100 shift as the SendRow overload, using the bases at +16 and +24.
    /// </summary>
    internal static unsafe void SendColumn(OVComm* comm,int code,bool isTarget1,bool isTarget2)
    {
        if (isTarget1)
        {
            SendTargetColumn(comm, code);
        }
        else if (isTarget2)
        {
            *(int*)((int)comm + 16) = *(int*)((int)comm + 16) + 100;
            SendTargetColumn(comm, code);
            *(int*)((int)comm + 16) = *(int*)((int)comm + 16) - 100;
        }
        else
        {
            SendNonTargetColumn(comm, code);
        }
    }

    /// <summary>
    /// VRPNData holds numberOfRows row values followed by numberOfColumns column values. The method
    /// finds the smallest value in each group. It needs at least one row and one column, because
    /// the first element of each group is read without a check. comm is not read.
    /// </summary>
    internal static unsafe int* PickLowestRowAndColumn(OVComm* comm,int numberOfRows,int numberOfColumns,double* VRPNData)
    {
        // The caller receives an 8-byte block from @new: the row index at +0 and the column index
        // at +4.
        int* result = (int*)@new(8u);
        double minimum = *VRPNData;
        int minimumIndex = 0;
        int index = 1;
        // With a single row the loop is skipped and the row index stays 0. The strict less-than
        // keeps the first of equal minima.
        if (1 < numberOfRows)
        {
            do
            {
                if (*(double*)(index * 8 + (int)VRPNData) < minimum)
                {
                    minimum = *(double*)(index * 8 + (int)VRPNData);
                    minimumIndex = index;
                }
                index = index + 1;
            } while (index < numberOfRows);
        }
        *result = minimumIndex;
        // The column search starts from the first column value, at index numberOfRows. For
        // example, rows 3 and columns 2 with data {0.5, 0.2, 0.9, 0.7, 0.1} pick row 1 and array
        // index 4.
        minimum = *(double*)(numberOfRows * 8 + (int)VRPNData);
        minimumIndex = numberOfRows;
        index = numberOfRows + 1;
        int end = numberOfRows + numberOfColumns;
        if (index < end)
        {
            do
            {
                if (*(double*)(index * 8 + (int)VRPNData) < minimum)
                {
                    minimum = *(double*)(index * 8 + (int)VRPNData);
                    minimumIndex = index;
                }
                index = index + 1;
            } while (index < end);
        }
        *(int*)((int)result + 4) = minimumIndex - numberOfRows;
        // The column index was made relative by subtracting numberOfRows, so the example above
        // returns column 1, not 4.
        return result;
    }

    /// <summary>
    /// The string is laid out with data at +0, size at +16 and capacity at +20. Capacity 15 means
    /// the characters sit inline at +0; capacity 16 or more means +0 holds a heap pointer. The
    /// string starts empty and inline, then takes all of _Right by assigning from position 0 with
    /// count 0xffffffff.
    /// </summary>
    internal static unsafe std.@string* StringConstruct(std.@string* str,std.@string* _Right)
    {
        *(int*)((int)str + 20) = 0xf;
        *(int*)((int)str + 16) = 0;
        *(sbyte*)str = 0;
        StringAssign(str, _Right, 0, 0xffffffff);
        return str;
    }

    /// <summary>
    /// Only sets the empty inline state: capacity 15, size 0 and a zero first byte.
    /// </summary>
    internal static unsafe std.@string* StringConstruct(std.@string* str)
    {
        *(int*)((int)str + 20) = 0xf;
        *(int*)((int)str + 16) = 0;
        *(sbyte*)str = 0;
        return str;
    }

    /// <summary>
    /// The length is found by scanning to the terminating zero. "abc" gives 3, and an empty C
    /// string skips the loop and gives 0.
    /// </summary>
    internal static unsafe std.@string* StringConstruct(std.@string* str,sbyte* _Ptr)
    {
        *(int*)((int)str + 20) = 0xf;
        *(int*)((int)str + 16) = 0;
        *(sbyte*)str = 0;
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        StringAssign(str, _Ptr, (uint)length);
        return str;
    }

    /// <summary>
    /// Same empty start as the other constructors, then a full assignment from _Right through the
    /// two-argument StringAssign.
    /// </summary>
    internal static unsafe std.@string* StringCopyConstruct(std.@string* str,std.@string* _Right)
    {
        *(int*)((int)str + 20) = 0xf;
        *(int*)((int)str + 16) = 0;
        *(sbyte*)str = 0;
        StringAssign(str, _Right);
        return str;
    }

    /// <summary>
    /// Plain forward to StringAssign, which copies the whole of _Right.
    /// </summary>
    internal static unsafe std.@string* StringSet(std.@string* str,std.@string* _Right)
    {
        return StringAssign(str, _Right);
    }

    /// <summary>
    /// The heap buffer is freed only when the capacity is 16 or more. The object is then reset to
    /// the empty inline state, so a second destroy frees nothing.
    /// </summary>
    internal static unsafe void StringDestroy(std.@string* str)
    {
        if (16u <= (uint)*(int*)((int)str + 20))
        {
            delete(*(int*)str);
        }
        *(int*)((int)str + 20) = 0xf;
        *(int*)((int)str + 16) = 0;
        *(sbyte*)str = 0;
    }

    /// <summary>
    /// Count 0xffffffff asks the four-argument overload to take everything from position 0 to the
    /// end of _Right.
    /// </summary>
    internal static unsafe std.@string* StringAssign(std.@string* str,std.@string* _Right)
    {
        return StringAssign(str, _Right, 0, 0xffffffff);
    }

    /// <summary>
    /// Measures the C string up to its zero terminator and assigns exactly that many bytes.
    /// </summary>
    internal static unsafe std.@string* StringSet(std.@string* str,sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return StringAssign(str, _Ptr, (uint)length);
    }

    /// <summary>
    /// Appends all of _Right, using the same 0 and 0xffffffff arguments as StringAssign.
    /// </summary>
    internal static unsafe std.@string* StringAppend(std.@string* str,std.@string* _Right)
    {
        return StringAppend(str, _Right, 0, 0xffffffff);
    }

    /// <summary>
    /// Measures the C string the same way as StringSet and appends that many bytes.
    /// </summary>
    internal static unsafe std.@string* StringAppend(std.@string* str,sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return StringAppend(str, _Ptr, (uint)length);
    }

    /// <summary>
    /// Picks the heap pointer or the inline buffer by the same capacity-16 rule as StringDestroy.
    /// </summary>
    internal static unsafe std.string_const_iterator* StringBegin(std.@string* str,std.string_const_iterator* iterator)
    {
        sbyte* data;
        if (16u <= (uint)*(int*)((int)str + 20))
        {
            data = (sbyte*)*(int*)str;
        }
        else
        {
            data = (sbyte*)str;
        }
        *(int*)iterator = (int)data;
        return iterator;
    }

    /// <summary>
    /// Same inline-or-heap choice as the const overload, writing the data pointer into a mutable
    /// iterator.
    /// </summary>
    internal static unsafe std.string_iterator* StringBegin(std.@string* str,std.string_iterator* iterator)
    {
        sbyte* data;
        if (16u <= (uint)*(int*)((int)str + 20))
        {
            data = (sbyte*)*(int*)str;
        }
        else
        {
            data = (sbyte*)str;
        }
        *(int*)iterator = (int)data;
        return iterator;
    }

    /// <summary>
    /// The end is the data pointer plus the size at +16. An inline "abc" gives the string's own
    /// address plus 3.
    /// </summary>
    internal static unsafe std.string_const_iterator* StringEnd(std.@string* str,std.string_const_iterator* iterator)
    {
        sbyte* data;
        if (16u <= (uint)*(int*)((int)str + 20))
        {
            data = (sbyte*)*(int*)str;
        }
        else
        {
            data = (sbyte*)str;
        }
        *(int*)iterator = *(int*)((int)str + 16) + (int)data;
        return iterator;
    }

    /// <summary>
    /// Same computation as the const StringEnd, for a mutable iterator.
    /// </summary>
    internal static unsafe std.string_iterator* StringEnd(std.@string* str,std.string_iterator* iterator)
    {
        sbyte* data;
        if (16u <= (uint)*(int*)((int)str + 20))
        {
            data = (sbyte*)*(int*)str;
        }
        else
        {
            data = (sbyte*)str;
        }
        *(int*)iterator = *(int*)((int)str + 16) + (int)data;
        return iterator;
    }

    /// <summary>
    /// Reads the character count at +16, which excludes the terminating zero.
    /// </summary>
    internal static unsafe uint StringSize(std.@string* str)
    {
        return (uint)*(int*)((int)str + 16);
    }

    /// <summary>
    /// Shrinking or keeping the size erases from _Newsize to the end; growing appends zero bytes.
    /// For example, size 5 to 3 erases 2 characters, and size 5 to 8 appends 3 zeros.
    /// </summary>
    internal static unsafe void StringResize(std.@string* str,uint _Newsize)
    {
        uint size = (uint)*(int*)((int)str + 16);
        if (_Newsize <= size)
        {
            StringErase(str, _Newsize, 0xffffffff);
        }
        else
        {
            StringAppend(str, _Newsize - size, (sbyte)0);
        }
    }

    /// <summary>
    /// Tests only the size word, not the first character.
    /// </summary>
    internal static unsafe bool StringEmpty(std.@string* str)
    {
        return 0 == *(int*)((int)str + 16);
    }

    /// <summary>
    /// The data of _Right is found by the capacity-16 rule. All of str, from 0 to its size, is then
    /// compared against _Count characters of _Right; the sign of the result comes from the
    /// five-argument overload.
    /// </summary>
    internal static unsafe int StringCompare(std.@string* str,std.@string* _Right)
    {
        sbyte* _Ptr;
        uint _Count = (uint)*(int*)((int)_Right + 16);
        if (16u <= (uint)*(int*)((int)_Right + 20))
        {
            _Ptr = (sbyte*)*(int*)_Right;
        }
        else
        {
            _Ptr = (sbyte*)_Right;
        }
        return StringCompare(str, 0u, (uint)*(int*)((int)str + 16), _Ptr, _Count);
    }

    /// <summary>
    /// The C string is measured to its zero terminator, so only the characters before it take part
    /// in the comparison.
    /// </summary>
    internal static unsafe int StringCompare(std.@string* str,sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                end = end + 1;
            } while (*end != 0);
        }
        int length = (int)(end - _Ptr);
        return StringCompare(str, 0u, (uint)*(int*)((int)str + 16), _Ptr, (uint)length);
    }

    /// <summary>
    /// Wide-character form of StringConstruct. The inline capacity is 7 and the first 16-bit unit
    /// is zeroed.
    /// </summary>
    internal static unsafe std.wstring* WstringConstruct(std.wstring* str,std.wstring* _Right)
    {
        *(int*)((int)str + 20) = 7;
        *(int*)((int)str + 16) = 0;
        *(short*)str = 0;
        WstringAssign(str, _Right, 0, 0xffffffff);
        return str;
    }

    /// <summary>
    /// For wide strings the heap threshold is a capacity of 8, not 16. The object is reset to the
    /// empty inline state afterwards.
    /// </summary>
    internal static unsafe void WstringDestroy(std.wstring* str)
    {
        if (8u <= (uint)*(int*)((int)str + 20))
        {
            delete(*(int*)str);
        }
        *(int*)((int)str + 20) = 7;
        *(int*)((int)str + 16) = 0;
        *(short*)str = 0;
    }

    /// <summary>
    /// Returns the count of 16-bit units at +16.
    /// </summary>
    internal static unsafe uint WstringSize(std.wstring* str)
    {
        return (uint)*(int*)((int)str + 16);
    }

    /// <summary>
    /// The iterator is a single raw pointer, and dereferencing returns it as is.
    /// </summary>
    internal static unsafe sbyte* IteratorDereference(std.string_iterator* iterator)
    {
        return (sbyte*)*(int*)iterator;
    }

    /// <summary>
    /// Advances by one byte, so stepping from StringBegin reaches StringEnd after size increments.
    /// </summary>
    internal static unsafe std.string_iterator* IteratorIncrement(std.string_iterator* iterator)
    {
        *(int*)iterator = *(int*)iterator + 1;
        return iterator;
    }

    /// <summary>
    /// Two iterators are equal only when they hold the same address.
    /// </summary>
    internal static unsafe bool IteratorEquals(std.string_iterator* iterator,std.string_iterator* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal static unsafe bool IteratorNotEquals(std.string_iterator* iterator,std.string_iterator* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Starts the pointer as null.
    /// </summary>
    internal static unsafe boost.exception_detail.refcount_ptr* RefcountPtrConstruct(boost.exception_detail.refcount_ptr* pointer)
    {
        *(int*)pointer = 0;
        return pointer;
    }

    /// <summary>
    /// Returns the stored word as the container pointer without touching any count.
    /// </summary>
    internal static unsafe boost.exception_detail.error_info_container* RefcountPtrGet(boost.exception_detail.refcount_ptr* pointer)
    {
        return (boost.exception_detail.error_info_container*)*(int*)pointer;
    }

    /// <summary>
    /// The adapter is read as one 64-bit integer.
    /// </summary>
    internal static unsafe long IntAdapterAsNumber(boost.date_time.int_adapter* value)
    {
        return *(long*)value;
    }

    /// <summary>
    /// Each special value maps to a fixed day number. Any value not listed falls to -2, the same as
    /// not_a_date_time.
    /// </summary>
    internal static unsafe boost.date_time.date* DateConstruct(boost.date_time.date* date,boost.date_time.special_values sv)
    {
        switch (sv)
        {
        case boost.date_time.special_values.not_a_date_time:
            *(int*)date = -2;
            return date;
        case boost.date_time.special_values.neg_infin:
            *(int*)date = 0;
            return date;
        case boost.date_time.special_values.pos_infin:
            *(int*)date = -1;
            return date;
        case boost.date_time.special_values.min_date_time:
            *(int*)date = 1;
            return date;
        case boost.date_time.special_values.max_date_time:
            *(int*)date = -3;
            return date;
        default:
            *(int*)date = -2;
            return date;
        }
    }

    /// <summary>
    /// The tick count is computed by ToTickCount from all four parts and stored as one 64-bit
    /// value.
    /// </summary>
    internal static unsafe boost.date_time.time_duration* TimeDurationConstruct(boost.date_time.time_duration* duration,int hours_in,int minutes_in,int seconds_in,long frac_sec_in)
    {
        *(long*)duration = ToTickCount(hours_in, minutes_in, seconds_in, frac_sec_in);
        return duration;
    }

    /// <summary>
    /// The sentinels sit at the ends of the long range: neg_infin is MinValue, min_date_time is
    /// MinValue + 1, max_date_time is MaxValue - 2, not_a_date_time is MaxValue - 1 and pos_infin
    /// is MaxValue. Unknown values fall back to MaxValue - 1.
    /// </summary>
    internal static unsafe boost.date_time.time_duration* TimeDurationConstruct(boost.date_time.time_duration* duration,boost.date_time.special_values sv)
    {
        switch (sv)
        {
        case boost.date_time.special_values.not_a_date_time:
            *(long*)duration = 9223372036854775806;
            break;
        case boost.date_time.special_values.neg_infin:
            *(long*)duration = long.MinValue;
            break;
        case boost.date_time.special_values.pos_infin:
            *(long*)duration = long.MaxValue;
            break;
        case boost.date_time.special_values.min_date_time:
            *(long*)duration = -9223372036854775807;
            break;
        case boost.date_time.special_values.max_date_time:
            *(long*)duration = 9223372036854775805;
            break;
        default:
            *(long*)duration = 9223372036854775806;
            break;
        }
        return duration;
    }

    internal static unsafe boost.date_time.base_time* BaseTimeConstruct(boost.date_time.base_time* time,boost.gregorian.date* day,boost.posix_time.time_duration* td,boost.date_time.dst_flags dst)
    {
        // dst is not read; the time representation comes from day and td alone.
        GetTimeRep((boost.date_time.counted_time_rep*)time, day, td);
        return time;
    }

    internal static unsafe boost.date_time.base_time* BaseTimeConstruct(boost.date_time.base_time* time,boost.date_time.special_values sv)
    {
        // The special value is handed to the GetTimeRep overload that takes special_values.
        GetTimeRep((boost.date_time.counted_time_rep*)time, sv);
        return time;
    }

    /// <summary>
    /// A put-back succeeds only when a get pointer exists and has room behind it. For example, with
    /// "ab" and the get pointer at 'b', putting back 'a' steps back and returns 'a'. Putting back
    /// 'x' fails with -1 when bit 2 of the word at +64 is set, and otherwise overwrites 'a' with
    /// 'x'.
    /// </summary>
    internal static unsafe int StringbufPbackfail(std.stringbuf* buffer,int _Meta)
    {
        if (StreambufGptr((std.streambuf*)buffer) != null && StreambufGptr((std.streambuf*)buffer) > StreambufEback((std.streambuf*)buffer))
        {
            if (-1 != _Meta)
            {
                sbyte* previous = StreambufGptr((std.streambuf*)buffer) - 1;
                if ((sbyte)_Meta != *previous && (*(int*)((int)buffer + 64) & 2) != 0)
                {
                    return -1;
                }
            }
            // The step back happens before the write, so _Meta lands in the slot just before the
            // old get position.
            StreambufGbump((std.streambuf*)buffer, -1);
            if (-1 != _Meta)
            {
                *StreambufGptr((std.streambuf*)buffer) = (sbyte)_Meta;
            }
            int result;
            // A put-back of -1 returns 0 rather than -1, so success is not mistaken for failure.
            if (_Meta == -1)
            {
                result = 0;
            }
            else
            {
                result = _Meta;
            }
            return result;
        }
        return -1;
    }

    /// <summary>
    /// Returns the next character without consuming it, or -1 when there is no get area or nothing
    /// more can be read.
    /// </summary>
    internal static unsafe int StringbufUnderflow(std.stringbuf* buffer)
    {
        if (StreambufGptr((std.streambuf*)buffer) == null)
        {
            return -1;
        }
        if (StreambufGptr((std.streambuf*)buffer) < StreambufEgptr((std.streambuf*)buffer))
        {
            // The byte cast returns characters as 0 to 255, so a 0xFF byte comes back as 255 and
            // not -1.
            return (byte)*StreambufGptr((std.streambuf*)buffer);
        }
        // Extending the read area is tried only when bit 4 of the word at +64 is clear and a put
        // area exists.
        if ((*(int*)((int)buffer + 64) & 4) == 0 && StreambufPptr((std.streambuf*)buffer) != null)
        {
            if (StreambufPptr((std.streambuf*)buffer) > StreambufGptr((std.streambuf*)buffer) || (uint)*(int*)((int)buffer + 60) > (uint)StreambufGptr((std.streambuf*)buffer))
            {
                // The high-water mark is first raised to the put position so the read end never
                // shrinks below what has been written.
                if ((uint)*(int*)((int)buffer + 60) < (uint)StreambufPptr((std.streambuf*)buffer))
                {
                    *(int*)((int)buffer + 60) = (int)StreambufPptr((std.streambuf*)buffer);
                }
                // The read end is moved to the high-water mark at +60 while eback and the get
                // position stay put. Data written since the last read becomes readable this way.
                StreambufSetg((std.streambuf*)buffer, StreambufEback((std.streambuf*)buffer), StreambufGptr((std.streambuf*)buffer), *(int*)((int)buffer + 60));
                return (byte)*StreambufGptr((std.streambuf*)buffer);
            }
        }
        return -1;
    }

    /// <summary>
    /// Copies the word at +4 of source into the first word of result and returns result.
    /// </summary>
    internal static unsafe std.cd* bua(std.hh* source,std.cd* result)
    {
        *(int*)result = *(int*)((int)source + 4);
        return result;
    }
}
