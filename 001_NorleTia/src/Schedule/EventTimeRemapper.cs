/*
 * Scheduler that passes every fire time through a mapping function and writes the result back into
 * the holders' schedules, now replaced by list copies. Times whose schedule forbids rescheduling
 * keep their value. For example, a mapping that adds one hour turns 10:00 into 11:00.
 */
namespace NorleTia.Schedule
{
    using System;
    using System.Collections.Generic;

    public class EventTimeRemapper : IScheduler
    {
        private Func<DateTime, DateTime> _remapTime;

        #region Public Methods

        public EventTimeRemapper(Func<DateTime, DateTime> remapTime)
        {
            if (remapTime == null)
            {
                throw new ArgumentNullException("remapTime");
            }

            _remapTime = remapTime;
        }

        #region IScheduler Members

        public void Schedule(IList<IEventScheduleHolder> list)
        {
            // Building the list swaps each holder's schedule for an editable copy. This is what
            // makes the writes below reach the holders.
            EventTimeList eventTimes = new EventTimeList(list);
            foreach (var time in eventTimes)
            {
                if (!time.canBeRescheduled)
                {
                    continue;
                }

                time.time = _remapTime(time.time);
            }
        }
        #endregion

        #endregion
    }
}
