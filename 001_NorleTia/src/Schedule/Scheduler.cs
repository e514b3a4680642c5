/*
 * Assigns times to a list of schedule holders by sorting them and running them through a Period,
 * using a minimum start time, a spacing source and a cap on events per period. The default
 * constructor spaces events with retention intervals whose start is one base interval from now.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Schedule {
    public class Scheduler : IScheduler {
        public Scheduler(double baseIntervalMinutes = 15.0, double forgetHalfTimeMinutes = 15.0)
            : this(new RetentionIntervals(
                DateTime.Now + TimeSpan.FromMinutes(baseIntervalMinutes),
                TimeSpan.FromMinutes(baseIntervalMinutes),
                TimeSpan.FromMinutes(forgetHalfTimeMinutes))) {

        }

        public Scheduler(ISpanBetweenEvent messageInterval) {
            if (messageInterval == null) {
                throw new ArgumentNullException("messageInterval");
            }
            // By default no event may come before 15 minutes from now, and at most 5 events fall
            // in each 24 hours; all of these are settable properties.
            minimumTime = DateTime.Now.AddMinutes(15);
            spanBetweenEvents = messageInterval;
            period = TimeSpan.FromHours(24.0);
            maxinumEventsInPeriod = 5;
        }

        public DateTime minimumTime { get; set; }
        public ISpanBetweenEvent spanBetweenEvents { get; set; }
        public TimeSpan period { get; set; }
        public int maxinumEventsInPeriod { get; set; }

        public virtual void Schedule(IList<IEventScheduleHolder> list) {
            EventTimeList eventTimes = new EventTimeList(list);
            eventTimes.Sort();

            Period scheduler = new Period();
            scheduler.SetNextEvent(minimumTime);
            scheduler.SetupInterval(period, maxinumEventsInPeriod);
            // spanBetweenEvents is typed as the interface, so this calls the overload that throws
            // ArgumentNullException when it is null.
            scheduler.Process(eventTimes, spanBetweenEvents);
        }
    }
}
