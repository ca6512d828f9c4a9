internal partial class Module1
{
    /// <summary>
    /// A duration's count of microsecond ticks. When any part is negative, the parts count as
    /// their absolute values and the whole is negative.
    /// </summary>
    internal static long ToTickCount(int hours, int minutes, int seconds, long fraction)
    {
        bool negative = hours < 0 || minutes < 0 || seconds < 0 || fraction < 0;
        long ticks = ((System.Math.Abs((long)hours) * 3600 + System.Math.Abs((long)minutes) * 60 + System.Math.Abs((long)seconds)) * 1000000) + System.Math.Abs(fraction);
        return negative ? -ticks : ticks;
    }

    /// <summary>
    /// A time from a day number and a time of day: the day's ticks plus the time of day. Where the
    /// date is not_a_date_time, neg_infin or pos_infin (DateConstruct's -2, 0 and -1), or the time
    /// of day one of TimeDurationConstruct's sentinels for those, the time is that special value,
    /// the date's first.
    /// </summary>
    internal static unsafe void GetTimeRep(boost.date_time.counted_time_rep* time, boost.gregorian.date* day, boost.posix_time.time_duration* td)
    {
        int dayNumber = *(int*)day;
        long ticks = *(long*)td;
        if (dayNumber == -2 || dayNumber == 0 || dayNumber == -1)
        {
            TimeDurationConstruct((boost.date_time.time_duration*)time, dayNumber == 0 ? boost.date_time.special_values.neg_infin : dayNumber == -1 ? boost.date_time.special_values.pos_infin : boost.date_time.special_values.not_a_date_time);
        }
        else if (ticks == long.MaxValue - 1 || ticks == long.MinValue || ticks == long.MaxValue)
        {
            *(long*)time = ticks;
        }
        else
        {
            *(long*)time = (uint)dayNumber * 86400000000L + ticks;
        }
    }

    /// <summary>
    /// A time from a special value, with TimeDurationConstruct's sentinels.
    /// </summary>
    internal static unsafe void GetTimeRep(boost.date_time.counted_time_rep* time, boost.date_time.special_values sv)
    {
        TimeDurationConstruct((boost.date_time.time_duration*)time, sv);
    }
}
