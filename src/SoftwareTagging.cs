using System;
using System.Threading;

internal partial class Module1
{
    /// <summary>
    /// A queue holds this many messages of 16 bytes: the code, then the time of the tag in
    /// milliseconds since 1970-01-01 UTC.
    /// </summary>
    internal const int QueueMessages = 1024, QueueMessageSize = 16;

    /// <summary>
    /// The queue that ST_TagNow sends to, made by the mode 3 constructor; 0 when there is none.
    /// </summary>
    static int tagQueue;

    /// <summary>
    /// The path of the named shared memory, in the temporary folder that both sides find. The
    /// string comes from @new; the caller frees it.
    /// </summary>
    internal static unsafe std.@string* SharedMemoryPath(sbyte* name)
    {
        sbyte* folder = stackalloc sbyte[260];
        GetTempPathA(260, folder);
        std.@string* path = StringConstruct((std.@string*)@new((uint)sizeof(std.@string)), folder);
        StringAppend(path, name);
        return path;
    }

    /// <summary>
    /// Creates (emptied) or opens the named queue and maps it. The queue block holds the shared
    /// memory object at +0, its handle closed once mapped, and the mapped region at +32. The mapping
    /// starts with the mutex (+0), the condition (+4), the capacity (+16), the message size (+20),
    /// the count (+24) and the oldest slot (+28); the messages follow from +32. Returns the block,
    /// or 0 when the shared memory cannot be had.
    /// </summary>
    internal static unsafe int MessageQueueOpen(sbyte* name, bool create)
    {
        int queue = (int)@new(52u);
        boost.interprocess.shared_memory_object* memory = SharedMemoryConstruct((boost.interprocess.shared_memory_object*)queue);
        StringSet((std.@string*)(queue + 8), name);
        std.@string* path = SharedMemoryPath(name);
        std.string_iterator start;
        uint file = CreateFileA(IteratorDereference(StringBegin(path, &start)), GENERIC_READ | GENERIC_WRITE, FILE_SHARE_READ | FILE_SHARE_WRITE, null, create ? CREATE_ALWAYS : OPEN_EXISTING, 0, null);
        StringDestroy(path);
        delete((void*)path);
        if (file == 0xffffffff)
        {
            StringDestroy((std.@string*)(queue + 8));
            delete(queue);
            return 0;
        }
        *(int*)memory = (int)file;
        *(int*)(queue + 4) = (int)boost.interprocess.mode_t.read_write;
        long size = 32 + QueueMessages * QueueMessageSize;
        if (create)
        {
            SetFilePointerEx(file, size, null, FILE_BEGIN);
            SetEndOfFile(file);
        }
        else
        {
            SetFilePointerEx(file, 0, &size, FILE_END);
        }
        boost.interprocess.mapped_region* region = MappedRegionConstruct((boost.interprocess.mapped_region*)(queue + 32));
        uint mapping = CreateFileMappingA(file, null, PAGE_READWRITE, 0, (uint)size, null);
        *(int*)region = (int)MapViewOfFileEx(mapping, FILE_MAP_WRITE, 0, 0, (uint)size, null);
        *(int*)((int)region + 4) = (int)size;
        *(int*)((int)region + 12) = (int)boost.interprocess.mode_t.read_write;
        *(int*)((int)region + 16) = (int)mapping;
        SharedMemoryClose(memory);
        if (create)
        {
            int data = (int)MappedRegionAddress(region);
            *(int*)(data + 16) = QueueMessages;
            *(int*)(data + 20) = QueueMessageSize;
        }
        return queue;
    }

    /// <summary>
    /// Unmaps the queue and frees its block; the shared memory stays for the other side.
    /// </summary>
    internal static unsafe void MessageQueueClose(int queue)
    {
        MappedRegionClose((boost.interprocess.mapped_region*)(queue + 32));
        StringDestroy((std.@string*)(queue + 8));
        delete(queue);
    }

    /// <summary>
    /// Copies one message in after the others under the lock, then notifies. False when the queue
    /// is full.
    /// </summary>
    internal static unsafe bool MessageQueueSend(int queue, void* message)
    {
        int data = (int)MappedRegionAddress((boost.interprocess.mapped_region*)(queue + 32));
        boost.interprocess.interprocess_mutex* mutex = (boost.interprocess.interprocess_mutex*)data;
        SpinMutexLock(MutexInternal(mutex));
        int count = *(int*)(data + 24);
        int capacity = *(int*)(data + 16);
        int size = *(int*)(data + 20);
        bool sent = count < capacity;
        if (sent)
        {
            int slot = (*(int*)(data + 28) + count) % capacity;
            Buffer.MemoryCopy(message, (void*)(data + 32 + slot * size), size, size);
            *(int*)(data + 24) = count + 1;
        }
        MutexUnlock(mutex);
        if (sent)
        {
            ConditionNotifyOne((boost.interprocess.interprocess_condition*)(data + 4));
        }
        return sent;
    }

    /// <summary>
    /// Sends the code, with the time now, to the queue of the mode 3 channel. False when there is
    /// no queue or it is full.
    /// </summary>
    internal static unsafe bool ST_TagNow(ulong code)
    {
        if (tagQueue == 0)
        {
            return false;
        }
        long fileTime;
        GetSystemTimeAsFileTime(&fileTime);
        ulong* message = stackalloc ulong[2];
        message[0] = code;
        // File time counts 100 ns ticks from 1601; 116444736000000000 of them lie before 1970.
        message[1] = (ulong)((fileTime - 116444736000000000L) / 10000);
        return MessageQueueSend(tagQueue, message);
    }

    /// <summary>
    /// Removes the named queue's shared memory. True when it was there.
    /// </summary>
    internal static unsafe bool SharedMemoryRemove(sbyte* name)
    {
        std.@string* path = SharedMemoryPath(name);
        std.string_iterator start;
        bool removed = DeleteFileA(IteratorDereference(StringBegin(path, &start)));
        StringDestroy(path);
        delete((void*)path);
        return removed;
    }

    internal static unsafe void SpinMutexLock(boost.interprocess.ipcdetail.spin_mutex* mutex)
    {
        while (Interlocked.CompareExchange(ref *(int*)mutex, 1, 0) != 0)
        {
            Thread.Yield();
        }
    }

    internal static unsafe void SpinMutexUnlock(boost.interprocess.ipcdetail.spin_mutex* mutex)
    {
        Interlocked.Exchange(ref *(int*)mutex, 0);
    }

    /// <summary>
    /// Notify: with no waiters, nothing happens. Otherwise the command is posted once the last one
    /// was taken, and the enter mutex stays locked until the last waiter it wakes unlocks it.
    /// </summary>
    internal static unsafe void SpinConditionNotify(boost.interprocess.ipcdetail.spin_condition* condition, int command)
    {
        SpinMutexLock((boost.interprocess.ipcdetail.spin_mutex*)condition);
        if (Volatile.Read(ref *(int*)((int)condition + 8)) == 0)
        {
            SpinMutexUnlock((boost.interprocess.ipcdetail.spin_mutex*)condition);
            return;
        }
        while (Interlocked.CompareExchange(ref *(int*)((int)condition + 4), command, 0) != 0)
        {
            Thread.Yield();
        }
    }
}
