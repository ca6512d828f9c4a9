using Xunit;
using boost.date_time;

public unsafe class DateTimeTests
{
    const long NotADateTime = long.MaxValue - 1;

    static long Ticks(void* value) => Module1.btd((bq*)value);

    static void* Date(special_values? sv, int dayNumber = 0)
    {
        int date = (int)Module1.csd(4u);
        if (sv.HasValue)
        {
            Module1.bth((bp*)date, sv.Value);
        }
        else
        {
            *(int*)date = dayNumber;
        }
        return (void*)date;
    }

    [Fact]
    public void DurationCountsMicrosecondTicksFromItsParts()
    {
        var duration = (ha*)Module1.csd(8u);
        Module1.btk(duration, 1, 2, 3, 4);
        Assert.Equal(3723000004L, Ticks(duration));
        Module1.btk(duration, -1, 2, 3, 4);
        Assert.Equal(-3723000004L, Ticks(duration));
    }

    [Fact]
    public void TimeIsTheDayPlusTheTimeOfDay()
    {
        var td = (ha*)Module1.csd(8u);
        Module1.btk(td, 1, 0, 0, 0);
        var time = (hb*)Module1.csd(8u);
        Module1.btl(time, (boost.gregorian.date*)Date(null, 2440588), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(2440588L * 86400000000L + 3600000000L, Ticks(time));
    }

    [Fact]
    public void SpecialDatesAndValuesGiveSpecialTimes()
    {
        var td = (ha*)Module1.csd(8u);
        var time = (hb*)Module1.csd(8u);
        Module1.btk(td, 1, 0, 0, 0);
        Module1.btl(time, (boost.gregorian.date*)Date(special_values.pos_infin), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(long.MaxValue, Ticks(time));
        Module1.btl(time, (boost.gregorian.date*)Date(special_values.not_a_date_time), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(NotADateTime, Ticks(time));

        Module1.btk(td, special_values.neg_infin);
        Module1.btl(time, (boost.gregorian.date*)Date(null, 2440588), (boost.posix_time.time_duration*)td, dst_flags.not_dst);
        Assert.Equal(long.MinValue, Ticks(time));

        Module1.btl(time, special_values.not_a_date_time);
        Assert.Equal(NotADateTime, Ticks(time));
        Module1.btl(time, special_values.pos_infin);
        Assert.Equal(long.MaxValue, Ticks(time));
    }

    [Fact]
    public void UnknownSpecialValuesFallBackToNotADateTime()
    {
        Assert.Equal(-2, *(int*)Date((special_values)99));
        var duration = (ha*)Module1.csd(8u);
        Module1.btk(duration, (special_values)99);
        Assert.Equal(NotADateTime, Ticks(duration));
    }
}
