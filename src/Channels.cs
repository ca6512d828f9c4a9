internal partial class Module1
{
    /// <summary>
    /// The OVComm constructor. Mode 1 or 2 tags on the parallel port at port, mode 4 on the serial
    /// device named by name, mode 3 on the software-tagging queue named by name, which is made anew.
    /// The eight codes start at 0.
    /// </summary>
    internal static unsafe OVComm* OVCommCreate(OVComm* comm, int mode, int port, sbyte* name)
    {
        *(int*)comm = mode;
        *(int*)((int)comm + 4) = port;
        *(int*)((int)comm + 8) = 0;
        for (int offset = 12; offset <= 40; offset += 4)
        {
            *(int*)((int)comm + offset) = 0;
        }
        if (mode == 4)
        {
            serialib* serial = (serialib*)@new((uint)sizeof(serialib));
            SerialOpen(serial, name);
            *(int*)((int)comm + 8) = (int)serial;
        }
        else if (mode == 3)
        {
            if (tagQueue != 0)
            {
                MessageQueueClose(tagQueue);
            }
            ST_Clear(name);
            tagQueue = MessageQueueOpen(name, true);
        }
        return comm;
    }

    /// <summary>
    /// Writes the value to the parallel port's data register; the port keeps its low byte.
    /// </summary>
    internal static unsafe void ParallelWrite(int port, uint value)
    {
        Out32((short)port, (short)value);
    }

    /// <summary>
    /// Opens the named serial device for reading and writing. Returns 1, or -1 when it cannot be
    /// opened, and the handle at +0 is then -1.
    /// </summary>
    internal static unsafe sbyte SerialOpen(serialib* serial, sbyte* device)
    {
        *(int*)serial = (int)CreateFileA(device, GENERIC_READ | GENERIC_WRITE, 0, null, OPEN_EXISTING, 0, null);
        return *(int*)serial == -1 ? (sbyte)-1 : (sbyte)1;
    }

    /// <summary>
    /// Writes one byte to the serial port (a serialib*). Returns 1, or -1 when it was not written.
    /// </summary>
    internal static unsafe sbyte SerialWrite(int serial, sbyte value)
    {
        uint written;
        return WriteFile((uint)*(int*)serial, &value, 1, &written, null) && written == 1 ? (sbyte)1 : (sbyte)-1;
    }

    /// <summary>
    /// The serial port's destructor: closes the device once.
    /// </summary>
    internal static unsafe void SerialClose(serialib* serial)
    {
        uint handle = (uint)*(int*)serial;
        if (handle != 0xffffffff)
        {
            CloseHandle(handle);
            *(int*)serial = -1;
        }
    }
}
