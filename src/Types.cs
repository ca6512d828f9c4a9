using System.Runtime.InteropServices;

// The blocks that Module1 points to. Each is opaque and read by byte offsets, so only its size is
// declared here, taken from the offsets the code uses.

/// <summary>
/// Mode +0, parallel port +4, serial port (serialib*) +8, then the eight codes from +12 to +40.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 44)] internal struct OVComm { }

/// <summary>
/// The device's handle at +0.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct serialib { }

namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct string_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct string_const_iterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct cd { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct @string { }
    [StructLayout(LayoutKind.Sequential, Size = 24)] internal struct wstring { }

    /// <summary>
    /// Stream buffer: +4 eback, +8 gptr, +12 egptr, +16 pbase, +20 pptr, +24 epptr.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 28)] internal struct streambuf { }

    /// <summary>
    /// A std.streambuf followed, at +60, by the high-water mark and, at +64, the flags.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 68)] internal struct stringbuf { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct hh { }
}

namespace std.tr1
{
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct fj { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Ignore { }
}

namespace boost.container.container_detail.ch
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct const_iterator { }
}

namespace boost.date_time
{
    internal enum special_values { not_a_date_time, neg_infin, pos_infin, min_date_time, max_date_time }
    internal enum dst_flags { not_dst, is_dst, calculate }

    /// <summary>
    /// A date: a 32-bit day number.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct date { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct int_adapter { }

    /// <summary>
    /// A time: one 64-bit count of microsecond ticks.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct counted_time_rep { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct time_duration { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct base_time { }
}

namespace boost.gregorian
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct date { }
}

namespace boost.posix_time
{
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct time_duration { }
}

namespace boost.exception_detail
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct refcount_ptr { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct error_info_container { }
}

namespace boost.intrusive.detail
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct dummy_constptr { }
}

namespace boost.interprocess
{
    /// <summary>
    /// Access modes, as the generic-read and generic-write bits of Win32.
    /// </summary>
    internal enum mode_t { read_only = unchecked((int)0x80000000), read_write = unchecked((int)0xc0000000) }

    /// <summary>
    /// Handle +0, mode +4, name (std.@string) +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 32)] internal struct shared_memory_object { }
    [StructLayout(LayoutKind.Sequential, Size = 20)] internal struct mapped_region { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct interprocess_mutex { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct interprocess_condition { }
}

namespace boost.interprocess.ipcdetail
{
    /// <summary>
    /// 0 when free, 1 when locked.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct spin_mutex { }

    /// <summary>
    /// The enter mutex +0, the command +4 (0 sleep, 1 notify one, 2 notify all), the waiters +8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct spin_condition { }

    /// <summary>
    /// A pointer +0 and its count +4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct ref_count_ptr { }
}

namespace boost.interprocess.ipcdetail.intermodule_singleton_helpers
{
    /// <summary>
    /// The first entry at +0; a zeroed block is the empty map.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct windows_semaphore_based_map { }
}

namespace boost.interprocess.ipcdetail.intermodule_singleton_helpers.thread_safe_global_map_dependant
{
    [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct unlink_map_logic { }
}
