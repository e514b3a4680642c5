/*
 * Schedule with exactly one time. If when is never set, it yields default(DateTime), which is
 * DateTime.MinValue.
 */
namespace NorleTia.Schedule
{
    using System;
    using System.Collections.Generic;

    public class EventScheduleSingle : EventSchedule
    {
        #region Public Methods

        public DateTime when
        {
            get;
            set;
        }
        #region EventSchedule Members

        public override IEnumerable<DateTime> schedule
        {
            get
            {
                yield return when;
            }
        }
        #endregion

        #endregion
    }
}
