/*
 * Yields eventsCount times, starting at startTime and spaced by period.
 */
namespace NorleTia.Schedule
{
    using System;
    using System.Collections.Generic;

    public sealed class EventScheduleWithPeriod : EventSchedule
    {
        #region Public Methods

        public DateTime startTime
        {
            get;
            set;
        }

        public TimeSpan period
        {
            get;
            set;
        }

        public int eventsCount
        {
            get;
            set;
        }

        #region EventSchedule Members

        public override IEnumerable<DateTime> schedule
        {
            get
            {
                DateTime time = startTime;
                // For example, with a start at 10:00, a one-hour period and a count of 3, it
                // yields 10:00, 11:00 and 12:00. A count of 0 yields nothing.
                for (int i = 0; i != eventsCount; ++i)
                {
                    yield return time;
                    time += period;
                }
            }
        }
        #endregion

        #endregion
    }
}
