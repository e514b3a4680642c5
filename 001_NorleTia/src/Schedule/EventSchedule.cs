/*
 * Base for event schedules: an enumerable sequence of fire times, plus a flag that allows retiming
 * and is true by default.
 */
namespace NorleTia.Schedule
{
    using System;
    using System.Collections.Generic;

    public abstract class EventSchedule
    {
        protected EventSchedule()
        {
            canBeRescheduled = true;
        }

        public bool canBeRescheduled
        {
            get;
            set;
        }
        public abstract IEnumerable<DateTime> schedule
        {
            get;
        }
    }
}
