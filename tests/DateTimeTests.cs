/*
 * Checks the date and time constructors through the signed tick count each value stores. Durations
 * count microseconds from hours, minutes, seconds and fraction, and a time adds its date's day
 * number times a day's microseconds. Special dates or durations turn into extreme counts. Blocks
 * come from operator new and are filled by the constructors or, for plain dates, by writing the
 * day number directly.
 */
using Xunit;
using boost.date_time;

public unsafe class DateTimeTests
{
    /// <summary>
    /// The count the tests expect for not_a_date_time, one below long.MaxValue, which positive
    /// infinity gives.
    /// </summary>
    const long NotADateTime = long.MaxValue - 1;

    static long Ticks(void* value) => Module1.IntAdapterAsNumber((int_adapter*)value);

    /// <summary>
    /// With no special value, the day number is written straight into the date's first int.
    /// </summary>
    static void* Date(special_values? sv, int dayNumber = 0)
    {
        int block = (int)Module1.@new((uint)sizeof(date));
        if (sv.HasValue)
        {
            Module1.DateConstruct((date*)block, sv.Value);
        }
        else
        {
            *(int*)block = dayNumber;
        }
        return (void*)block;
    }

    [Fact]
    public void DurationCountsMicrosecondTicksFromItsParts()
    {
        var duration = (time_duration*)Module1.@new((uint)sizeof(time_duration));
        // For 1 h, 2 min, 3 s and 4 µs, 3723 s is 3723000000 µs, and adding 4 gives 3723000004; a
        // negative hour makes the whole count negative.
        Module1.TimeDurationConstruct(duration, 1, 2, 3, 4);
        Assert.Equal(3723000004L, Ticks(duration));
        Module1.TimeDurationConstruct(duration, -1, 2, 3, 4);
        Assert.Equal(-3723000004L, Ticks(duration));
    }

    [Fact]
    public void TimeIsTheDayPlusTheTimeOfDay()
    {
        var td = (time_duration*)Module1.@new((uint)sizeof(time_duration));
        Module1.TimeDurationConstruct(td, 1, 0, 0, 0);
        var time = (base_time*)Module1.@new((uint)sizeof(base_time));
        // Day 2440588 counts 2440588 × 86400000000 µs, and the one-hour time of day adds
        // 3600000000.
        Module1.BaseTimeConstruct(time, (boost.gregorian.date*)Date(null, 2440588), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(2440588L * 86400000000L + 3600000000L, Ticks(time));
    }

    [Fact]
    public void SpecialDatesAndValuesGiveSpecialTimes()
    {
        var td = (time_duration*)Module1.@new((uint)sizeof(time_duration));
        var time = (base_time*)Module1.@new((uint)sizeof(base_time));
        Module1.TimeDurationConstruct(td, 1, 0, 0, 0);
        // A special date overrides the duration: pos_infin gives long.MaxValue and not_a_date_time
        // gives MaxValue − 1.
        Module1.BaseTimeConstruct(time, (boost.gregorian.date*)Date(special_values.pos_infin), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(long.MaxValue, Ticks(time));
        Module1.BaseTimeConstruct(time, (boost.gregorian.date*)Date(special_values.not_a_date_time), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(NotADateTime, Ticks(time));

        // A neg_infin duration overrides an ordinary date and gives long.MinValue.
        Module1.TimeDurationConstruct(td, special_values.neg_infin);
        Module1.BaseTimeConstruct(time, (boost.gregorian.date*)Date(null, 2440588), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(long.MinValue, Ticks(time));

        // Building a time straight from a special value gives the same counts as the special date.
        Module1.BaseTimeConstruct(time, special_values.not_a_date_time);
        Assert.Equal(NotADateTime, Ticks(time));
        Module1.BaseTimeConstruct(time, special_values.pos_infin);
        Assert.Equal(long.MaxValue, Ticks(time));
    }

    [Fact]
    public void UnknownSpecialValuesFallBackToNotADateTime()
    {
        // The unknown special value 99 leaves -2 in a date and gives not_a_date_time in a
        // duration.
        Assert.Equal(-2, *(int*)Date((special_values)99));
        var duration = (time_duration*)Module1.@new((uint)sizeof(time_duration));
        Module1.TimeDurationConstruct(duration, (special_values)99);
        Assert.Equal(NotADateTime, Ticks(duration));
    }
}
