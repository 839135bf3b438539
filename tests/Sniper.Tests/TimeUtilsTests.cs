/*
 * Checks TimeUtils' text formats for time spans and seconds, and its date parsing, against fixed
 * inputs.
 */
using System;
using Xunit;

namespace Sniper.Tests
{
    public class TimeUtilsTests : EngineTest
    {
        [Fact]
        public void ShorterFormatShowsTheTwoLargestUnitsRoundedUp()
        {
            // A fraction of a second, 0.2 s, shows as 1s. At 1 h 5 m 30 s only hours and minutes
            // are shown and the seconds are dropped.
            Assert.Equal("1s", TimeUtils.FormatTimeSpanShorter(TimeSpan.FromSeconds(0.2)));
            Assert.Equal("5m", TimeUtils.FormatTimeSpanShorter(TimeSpan.FromMinutes(5)));
            Assert.Equal("1h 5m", TimeUtils.FormatTimeSpanShorter(new TimeSpan(1, 5, 30)));
            Assert.Equal("2d 3h", TimeUtils.FormatTimeSpanShorter(new TimeSpan(2, 3, 0, 0)));
        }

        [Fact]
        public void TimersAndClocks()
        {
            // 125 s becomes minutes and zero-padded seconds. Under a minute, only whole seconds
            // are shown: 59.9 gives "59".
            Assert.Equal("2:05", TimeUtils.ConvertToTimer(125));
            Assert.Equal("59", TimeUtils.ConvertToTimer(59.9f));
            Assert.Equal("30 s", TimeUtils.FormatTimeSpan(TimeSpan.FromSeconds(30)));
            Assert.Equal("2 :  00 ", TimeUtils.FormatTimeSpan(TimeSpan.FromMinutes(2)));
            Assert.Equal("01:02:03", TimeUtils.FormatTimeSpan2(new TimeSpan(1, 2, 3)));
            // Once the span reaches a day, FormatTimeSpan2 switches from a clock to days and
            // hours.
            Assert.Equal("1d 2h", TimeUtils.FormatTimeSpan2(new TimeSpan(1, 2, 0, 0)));
        }

        [Fact]
        public void AnUnreadableDateFallsFarInTheFuture()
        {
            Assert.Equal(new DateTime(2020, 1, 2), TimeUtils.DateTimeParse("2020-01-02"));
            // Input that cannot be parsed, including an empty string, gives about now plus 100000
            // hours. UtcNow is read before and after the call, and the two reads bound the result.
            var earliest = DateTime.UtcNow.AddHours(100000);
            Assert.InRange(TimeUtils.DateTimeParse("soon"), earliest, DateTime.UtcNow.AddHours(100000));
            Assert.InRange(TimeUtils.DateTimeParse(""), earliest, DateTime.UtcNow.AddHours(100000));
        }
    }
}
