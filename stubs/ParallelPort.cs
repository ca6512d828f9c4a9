// Stand-in for the parallel-port driver that the DLL imports (Out32, and Inp32 to read a port back).
// There is no port here: each port address keeps the data byte last written to it.
using System.Collections.Generic;

internal partial class Module1
{
    static readonly Dictionary<short, byte> portData = new Dictionary<short, byte>();

    internal static void Out32(short portAddress, short data)
    {
        lock (portData)
        {
            portData[portAddress] = (byte)data;
        }
    }

    /// <summary>
    /// The byte the port shows: the last one written, 0 before any.
    /// </summary>
    internal static short Inp32(short portAddress)
    {
        lock (portData)
        {
            return portData.TryGetValue(portAddress, out byte data) ? data : (short)0;
        }
    }
}
