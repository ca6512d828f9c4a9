// Stand-in for the acquisition program's reading side, a host that the DLL tags for: it opens the
// tagging queue by name through the DLL's own pieces and takes its messages oldest first.
internal partial class Module1
{
    /// <summary>
    /// The named queue, or 0 when there is none. MessageQueueClose releases it.
    /// </summary>
    internal static unsafe int AcquisitionOpen(sbyte* name)
    {
        return MessageQueueOpen(name, false);
    }

    /// <summary>
    /// Takes the oldest message: its code and its time in milliseconds. False when none waits.
    /// </summary>
    internal static unsafe bool AcquisitionReceive(int queue, ulong* code, ulong* time)
    {
        int data = (int)MappedRegionAddress((boost.interprocess.mapped_region*)(queue + 32));
        boost.interprocess.interprocess_mutex* mutex = (boost.interprocess.interprocess_mutex*)data;
        SpinMutexLock(MutexInternal(mutex));
        int count = *(int*)(data + 24);
        if (count > 0)
        {
            int oldest = *(int*)(data + 28);
            int message = data + 32 + oldest * *(int*)(data + 20);
            *code = *(ulong*)message;
            *time = *(ulong*)(message + 8);
            *(int*)(data + 28) = (oldest + 1) % *(int*)(data + 16);
            *(int*)(data + 24) = count - 1;
        }
        MutexUnlock(mutex);
        return count > 0;
    }
}
