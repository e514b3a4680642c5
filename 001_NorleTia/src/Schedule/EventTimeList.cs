namespace NorleTia.Schedule
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Flattens the schedules of many holders into one list of EventTime handles, one per fire
    /// time.
    /// </summary>
    public sealed class EventTimeList : IEnumerable<EventTime>
    {
        private List<EventTime> _eventTimes = new List<EventTime>();

        #region Public Methods

        public EventTimeList(IList<IEventScheduleHolder> list)
        {
            foreach (var eventHolder in list)
            {
                if (eventHolder.eventSchedule == null)
                {
                    continue;
                }

                // Each holder's schedule is replaced by a list copy that keeps its reschedule
                // flag. Edits through the handles therefore land in the schedule the holder now
                // owns. Holders without a schedule are skipped.
                EventScheduleWithList events = new EventScheduleWithList(eventHolder.eventSchedule);
                events.canBeRescheduled = eventHolder.eventSchedule.canBeRescheduled;
                eventHolder.eventSchedule = events;
                addEventTime(events);
            }
        }

        private void addEventTime(EventScheduleWithList schedule)
        {
            for (int i = 0; i != schedule.times.Count; ++i)
            {
                _eventTimes.Add(new EventTime(schedule, i));
            }
        }

        /// <summary>
        /// Sorts only the handle order. The times inside each schedule stay in their original
        /// order.
        /// </summary>
        public void Sort()
        {
            _eventTimes.Sort(EventTime.Compare);
        }
        #region IEnumerable<EventTime> Members

        public IEnumerator<EventTime> GetEnumerator()
        {
            return _eventTimes.GetEnumerator();
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #endregion
    }
}
