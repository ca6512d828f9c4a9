// Opens a tagging channel as a stimulus program would, marks a flash of each kind and shows what the
// channel carried. Usage: Example MODE [DEVICE]  (1-2 parallel port, 3 software tagging, 4 serial
// port on DEVICE, a file that stands for it).
using System;
using System.IO;
using System.Text;

/// <summary>
/// Runs a tagging channel as a stimulus program would and prints what each tag put on the channel.
/// Main checks the mode and the device, builds an OVComm from a zero-ended name, sets eight codes,
/// then sends four tags and calls Show after each one. Show reads back, by mode, the new bytes in
/// the device file, the queued messages or the parallel port's value. Main then releases the serial
/// port in mode 4, or closes the reader's queue in mode 3, before deleting the channel.
/// </summary>
internal static unsafe class Program
{
    const short Port = 0x378;
    static int mode;
    static string device;
    /// <summary>
    /// Bytes of the device file already shown; Show reads from here to the end, then moves it to
    /// the file's length.
    /// </summary>
    static long deviceRead;
    static int queue;

    static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out mode) || mode < 1 || mode > 4 || (mode == 4 && args.Length < 2))
        {
            Console.Error.WriteLine("usage: Example MODE [DEVICE]   (MODE 1-4; DEVICE for mode 4)");
            return 2;
        }
        device = mode == 4 ? args[1] : null;
        if (device != null && !File.Exists(device))
        {
            Console.Error.WriteLine($"no device {device}: give a file or a pty that stands for the serial port");
            return 2;
        }
        // The callees take a C string, so the bytes need the trailing zero.
        byte[] name = Encoding.ASCII.GetBytes((device ?? "tagging_example") + "\0");
        // The pointer has to stay valid until ST_Clear at the end, so the whole run sits inside
        // this block.
        fixed (byte* namePointer = name)
        {
            OVComm* comm = Module1.OVCommCreate((OVComm*)Module1.@new((uint)sizeof(OVComm)), mode, Port, (sbyte*)namePointer);
            if (mode == 3)
            {
                // This must follow OVCommCreate, because the constructor creates the queue and
                // AcquisitionOpen only opens an existing one.
                queue = Module1.AcquisitionOpen((sbyte*)namePointer);
            }
            Module1.SetTargetRowCode(comm, 10);
            Module1.SetTargetColumnCode(comm, 20);
            Module1.SetNonTargetRowCode(comm, 30);
            Module1.SetNonTargetColumnCode(comm, 40);
            Module1.SetStoredCode1(comm, 50);
            Module1.SetStoredCode2(comm, 60);
            Module1.SetStoredCode3(comm, 70);
            Module1.SetStoredCode4(comm, 80);
            Console.WriteLine($"mode {mode}: codes 10 20 30 40 50 60 70 80");
            Module1.SendTargetRow(comm, 3);
            Show("target row 3");
            Module1.SendNonTargetColumn(comm, 2);
            Show("non-target column 2");
            Module1.SendStoredCode3(comm);
            Show("stored-code marker");
            Module1.SendClear(comm);
            Show("clear");
            if (mode == 4)
            {
                // The constructor keeps the serialib* at +8 of the OVComm.
                Module1.SerialRelease((serialib*)*(int*)((int)comm + 8), 1);
            }
            if (mode == 3)
            {
                Module1.MessageQueueClose(queue);
                Module1.ST_Clear((sbyte*)namePointer);
            }
            Module1.delete(comm);
        }
        return 0;
    }

    static void Show(string what)
    {
        string carried;
        if (mode == 4)
        {
            using FileStream stream = new FileStream(device, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            stream.Position = deviceRead;
            // Only the bytes added since the last Show are read: a file that grew from 1 to 2
            // bytes gives one byte.
            byte[] bytes = new byte[stream.Length - deviceRead];
            stream.ReadExactly(bytes);
            deviceRead = stream.Length;
            carried = "device got byte(s) " + string.Join(" ", bytes);
        }
        else if (mode == 3)
        {
            StringBuilder messages = new StringBuilder();
            ulong code, time;
            // Drains the queue oldest first until AcquisitionReceive finds nothing waiting.
            while (Module1.AcquisitionReceive(queue, &code, &time))
            {
                // The time is milliseconds since 1970, as ST_TagNow writes it.
                messages.Append($" code {code} at {DateTimeOffset.FromUnixTimeMilliseconds((long)time):HH:mm:ss.fff};");
            }
            carried = "acquisition read" + (messages.Length == 0 ? " nothing" : messages.ToString());
        }
        else
        {
            carried = $"port 0x{Port:x} shows {Module1.Inp32(Port)}";
        }
        Console.WriteLine($"{what,-20} -> {carried}");
    }
}
