/*
 * Schedule backed by an editable list of times. The times property exposes that live list, so
 * changes to it, as made through EventTime, change the schedule directly.
 */
namespace NorleTia.Schedule
{
    using System;
    using System.Collections.Generic;

    public sealed class EventScheduleWithList : EventSchedule
    {
        private List<DateTime> _times = new List<DateTime>();

        #region Public Methods

        public EventScheduleWithList()
        {
        }

        /// <summary>
        /// Copies the prototype's times as they enumerate now. canBeRescheduled is not copied here;
        /// EventTimeList sets it afterwards.
        /// </summary>
        public EventScheduleWithList(EventSchedule proto)
        {
            if (proto == null)
            {
                throw new ArgumentNullException("proto");
            }

            _times.AddRange(proto.schedule);
        }

        public EventScheduleWithList(params DateTime[] when)
        {
            _times.AddRange(when);
        }

        public List<DateTime> times
        {
            get { return _times; }
        }

        #region EventSchedule Members

        public override IEnumerable<DateTime> schedule
        {
            get
            {
                return times;
            }
        }
        #endregion

        #endregion
    }
}
