/*
 * Moves reschedulable events later so that each one is at least a minimum gap after the previous
 * event's time and none falls before now. Fixed events keep their time but become the reference
 * point for the next event.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Schedule {
    public class SplitSameTimeNotifScheduler : IScheduler {
        private readonly TimeSpan _minGapBetweenNotifs;

        public SplitSameTimeNotifScheduler(int minGapInMinutes) {
            _minGapBetweenNotifs = TimeSpan.FromMinutes(minGapInMinutes);
        }
        
        public void Schedule(IList<IEventScheduleHolder> list) {
            EventTimeList eventTimes = new EventTimeList(list);
            eventTimes.Sort();
            DateTime minimumDate = DateTime.Now;
            minimumDate = minimumDate - _minGapBetweenNotifs; // minus, because in the loop we add the gap already
            
            foreach (EventTime e in eventTimes) {
                if (e.canBeRescheduled) {
                    TimeSpan spanToMinimum = e.time - minimumDate;
                    if (spanToMinimum < _minGapBetweenNotifs) {
                        // Example with a 10-minute gap at 12:00: a reschedulable event at 11:55
                        // moves to 12:00, and an event at 12:05 then moves to 12:10.
                        e.time = minimumDate + _minGapBetweenNotifs;
                    }
                }

                minimumDate = e.time;
            }
        }
    }
}
