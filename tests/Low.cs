using System;
using System.Text;

// The channels, the port registers and the tagging queue are shared by the whole DLL.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Blocks for Module1 come from operator new, below 2 GiB, as the DLL's callers had them.
/// </summary>
internal static unsafe class Low
{
    internal const short Port = 0x378;

    internal static sbyte* Text(string text)
    {
        byte* block = (byte*)Module1.@new((uint)text.Length + 1);
        Encoding.Latin1.GetBytes(text, new Span<byte>(block, text.Length));
        return (sbyte*)block;
    }

    internal static std.@string* Str(string text)
    {
        return Module1.StringConstruct((std.@string*)Module1.@new((uint)sizeof(std.@string)), Text(text));
    }

    internal static string Read(std.@string* str)
    {
        std.string_iterator begin;
        return new string(Module1.IteratorDereference(Module1.StringBegin(str, &begin)), 0, (int)Module1.StringSize(str));
    }

    internal static OVComm* Channel(int mode, string name = null)
    {
        OVComm* comm = (OVComm*)Module1.@new((uint)sizeof(OVComm));
        new Span<byte>(comm, sizeof(OVComm)).Fill(0xee);
        return Module1.OVCommCreate(comm, mode, Port, name == null ? null : Text(name));
    }
}
