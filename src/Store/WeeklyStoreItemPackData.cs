/*
 * Sets a weekly pack's next availability to local midnight of the coming Sunday, then runs the
 * base scheduling.
 */
using System;

namespace Store
{
    public class WeeklyStoreItemPackData : TimedStoreItemPackData
    {
        public WeeklyStoreItemPackData()
        {
        }

        public override void ScheduleNext()
        {
            DateTime time = DateTime.Now.ToLocalTime();
            int currentDayOfWeek = Convert.ToInt32(time.DayOfWeek);
            // Sunday counts as 0, so a Wednesday (3) adds 4 days, while a Sunday adds 7 and gives
            // the following Sunday.
            DateTime nextSunday = time.AddDays(7 - currentDayOfWeek);
            _nextAvailableDate = new DateTime(nextSunday.Year, nextSunday.Month, nextSunday.Day, 0, 0, 0, DateTimeKind.Local);


            base.ScheduleNext();
        }
    }
}
