/*
 * Handle to one slot of an EventScheduleWithList. Reading and writing time go straight to the
 * underlying list, so edits change that schedule. Writing is refused when the owning schedule
 * cannot be rescheduled.
 */
namespace NorleTia.Schedule
{
    using System;

    public class EventTime
    {
        private EventScheduleWithList _list;
        private int _index;

        #region Public Methods

        public EventTime(EventScheduleWithList list, int index)
        {
            _list = list;
            _index = index;
        }

        public bool canBeRescheduled
        {
            get { return _list.canBeRescheduled; }
        }

        public DateTime time
        {
            get { return _list.times[_index]; }
            set
            {
                if (!canBeRescheduled)
                {
                    // Guards the slot even when a caller skips the canBeRescheduled check.
                    throw new InvalidOperationException("[EventTime] set_time: cannot be rescheduled");
                }

                _list.times[_index] = value;
            }
        }

        /// <summary>
        /// Orders handles by time for List.Sort in EventTimeList.
        /// </summary>
        public static int Compare(EventTime a, EventTime b)
        {
            return DateTime.Compare(a.time, b.time);
        }

        #endregion
    }
}
