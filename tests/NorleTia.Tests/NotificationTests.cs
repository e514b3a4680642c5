/*
 * Tests the static Notification planner. Notifications are registered by name with times, expiry
 * and context. ApplyScheduler and an optional filter adjust them, and SetNotifications hands each
 * resulting time to an ISetNotification sink. Recorder is that sink here and logs every call. The
 * constructor clears the static notifications and filter so no test sees another's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.Notifications;
using NorleTia.Schedule;
using Xunit;

namespace NorleTia.Tests
{
    public class NotificationTests
    {
        /// <summary>
        /// Two days ahead at 10:00, so every planned time lies in the future.
        /// </summary>
        private readonly DateTime _start = DateTime.Now.Date.AddDays(2).AddHours(10);
        private readonly Recorder _sink = new Recorder();

        public NotificationTests()
        {
            TestEngine.Fresh();
            Notification.Clear();
            Notification.filter = null;
        }

        [Fact]
        public void N1_NotificationPlanning()
        {
            Notification.UpdateNotificationTime("chest", _start);
            Notification.UpdateNotificationTime("bonus", _start);
            Notification.UpdateNotificationExactTime("event", _start.AddMinutes(5));
            var schedulers = new CompositionOfSchedulers();
            schedulers.Add(new EventTimeRemapper(t => t.AddHours(1)));
            schedulers.Add(new SplitSameTimeNotifScheduler(10));
            // Trace: chest and bonus are moved from 10:00 to 11:00, then split 10 minutes apart to
            // 11:00 and 11:10. The exact-time event stays at 10:05, untouched by both schedulers.
            Notification.ApplyScheduler(schedulers);
            Notification.SetNotifications(_sink);

            Assert.Equal(new[] { _start.AddHours(1), _start.AddHours(1).AddMinutes(10) }, _sink.Times("chest", "bonus"));
            Assert.Equal(new[] { _start.AddMinutes(5) }, _sink.Times("event"));
        }

        [Fact]
        public void Scheduler_CapsEventsPerPeriodAndGrowsGaps()
        {
            for (int i = 0; i < 4; i++)
            {
                // Four notifications at 0, 10, 20 and 30 minutes after the start.
                Notification.UpdateNotificationTime("n" + i, _start.AddMinutes(10 * i));
            }

            var scheduler = new Scheduler(new RetentionIntervals(_start, TimeSpan.FromMinutes(10), TimeSpan.FromMinutes(10)))
            {
                minimumTime = _start,
                maxinumEventsInPeriod = 3,
            };
            Notification.ApplyScheduler(scheduler);
            Notification.SetNotifications(_sink);

            // The sorted times come out as 0, 10 and 30 minutes, then a day later. The gap grows
            // from 10 to 20 minutes, and the fourth, over the cap of three, moves to the next day.
            Assert.Equal(new[] { _start, _start.AddMinutes(10), _start.AddMinutes(30), _start.AddDays(1) }, _sink.Times("n0", "n1", "n2", "n3"));

            // A gap that runs past the period's end moves to the period that holds it, whose events keep their times.
            Notification.Clear();
            Notification.UpdateNotificationTime("late", _start.AddHours(23));
            Notification.UpdateNotificationTime("next", _start.AddHours(25));
            Notification.ApplyScheduler(new Scheduler(new RetentionIntervals(_start.AddHours(23), TimeSpan.FromHours(1), TimeSpan.FromHours(1)))
            {
                minimumTime = _start,
            });
            Notification.SetNotifications(_sink);
            Assert.Equal(new[] { _start.AddHours(23), _start.AddHours(25) }, _sink.Times("late", "next"));
        }

        [Fact]
        public void ExactTimesAreNeverMoved()
        {
            var early = DateTime.Now.AddMinutes(1);
            // The exact notification is given the same time twice; both entries reach the sink
            // unmoved, with no merging.
            Notification.UpdateNotificationExactTime("exact", early, early);
            Notification.UpdateNotificationTime("free", early);
            Notification.ApplyScheduler(new Scheduler());
            Notification.ApplyScheduler(new EventTimeRemapper(t => t.AddDays(1)));
            Notification.ApplyScheduler(new SplitSameTimeNotifScheduler(30));
            Notification.SetNotifications(_sink);

            Assert.Equal(new[] { early, early }, _sink.Times("exact"));
            // The free notification goes through all three schedulers and ends more than a day
            // after its first time.
            Assert.True(_sink.Times("free").Single() > early.AddDays(1));
        }

        [Fact]
        public void ExpiryCutsOffLaterTimesAndKeepsTheEqualOne()
        {
            // Three daily occurrences: start, plus one day and plus two days.
            Notification.UpdateNotificationTime("daily", _start, 3, TimeSpan.FromDays(1));
            Notification.UpdateNotificationExpireTime("daily", _start.AddDays(1));
            Notification.SetNotifications(_sink);

            // The expiry at plus one day drops the plus-two-days time but keeps the occurrence
            // equal to it. Every call carries that expiry.
            Assert.Equal(new[] { _start, _start.AddDays(1) }, _sink.Times("daily"));
            Assert.All(_sink.calls, c => Assert.Equal(_start.AddDays(1), c.expires));
        }

        [Fact]
        public void ContextMerge_NotificationValuesOverrideGlobalOnes()
        {
            Notification.UpdateGlobalContext("player", "Ann");
            Notification.UpdateGlobalContext("chest", "wood");
            Notification.UpdateNotificationTime("a", _start);
            Notification.UpdateNotificationContext("a", "chest", "gold");
            Notification.UpdateNotificationTime("b", _start);
            Notification.SetNotifications(_sink);

            var a = _sink.calls.Single(c => c.name == "a").context;
            var b = _sink.calls.Single(c => c.name == "b").context;
            // The notification's own "chest" value overrides the global one, while the global
            // "player" still comes through. Notification b keeps the global "chest".
            Assert.Equal("gold", a["chest"]);
            Assert.Equal("Ann", a["player"]);
            Assert.Equal("wood", b["chest"]);
        }

        [Fact]
        public void FilterSeesEveryNotificationAndUnscheduledOnesAreSkipped()
        {
            Notification.UpdateNotificationTime("kept", _start);
            Notification.UpdateNotificationTime("late", _start.AddDays(3));
            Notification.UpdateNotificationTime("unscheduled", _start);
            Notification.UnscheduleNotification("unscheduled");
            var filter = new EarlierThan(_start.AddDays(1));
            Notification.filter = filter;
            Notification.SetNotifications(_sink);

            // The filter is handed all three notifications, the unscheduled one included, so
            // unscheduled entries are skipped only after filtering.
            Assert.Equal(3, filter.seen);
            Assert.Equal(new[] { "kept" }, _sink.calls.Select(c => c.name));
        }

        /// <summary>
        /// Keeps notifications with no schedule or whose first scheduled time is before the limit,
        /// and counts how many it was given.
        /// </summary>
        private sealed class EarlierThan : INotificationFilter
        {
            private readonly DateTime _limit;
            public int seen;

            public EarlierThan(DateTime limit)
            {
                _limit = limit;
            }

            public IEnumerable<Notification> Filter(IEnumerable<Notification> notifications)
            {
                var all = notifications.ToList();
                seen = all.Count;
                return all.Where(n => n.eventSchedule == null || n.eventSchedule.schedule.First() < _limit);
            }
        }

        /// <summary>
        /// Sink that logs every SetNotification call with its name, time, expiry and context.
        /// </summary>
        internal sealed class Recorder : ISetNotification
        {
            public readonly List<(string name, DateTime time, DateTime? expires, Dictionary<string, object> context)> calls =
                new List<(string, DateTime, DateTime?, Dictionary<string, object>)>();

            public void SetNotification(string name, DateTime time, DateTime? expiresOn, Dictionary<string, object> context)
            {
                calls.Add((name, time, expiresOn, context));
            }

            public DateTime[] Times(params string[] names)
            {
                // Filters by name and sorts by time, so the result no longer says which name got
                // which time.
                return calls.Where(c => names.Contains(c.name)).Select(c => c.time).OrderBy(t => t).ToArray();
            }
        }
    }
}
