/*
 * Tests the static LocalNotification API: scheduling and unscheduling, replacing an entry with the
 * same id, the store and restore round trip, and the default silent-hours policy. The storage,
 * analytics and platform service are in-memory fakes defined at the end of the file. The platform
 * fake logs each call as text so the tests can check call order and the silent flag passed per id.
 * xUnit builds a new instance for each test, so the fields start fresh each time, and the
 * constructor also resets the engine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.Data;
using NorleTia.Notifications;
using Xunit;

namespace NorleTia.Tests
{
    public class LocalNotificationTests
    {
        private readonly MemoryStorage _storage = new MemoryStorage();
        private readonly Analytics _analytics = new Analytics();
        /// <summary>
        /// Tomorrow at 12:00 local time, so scheduled times are always in the future when the tests
        /// run.
        /// </summary>
        private readonly DateTime _noon = DateTime.Now.Date.AddDays(1).AddHours(12);

        public LocalNotificationTests()
        {
            TestEngine.Fresh();
        }

        [Fact]
        public void N2_LocalNotifications()
        {
            // The overload without a service argument is used here; no call in this file supplies
            // a start reason, and the id reads -1.
            LocalNotification.Initialize(_storage, _analytics);
            // LocalNotification is static, so entries left by earlier tests are cleared first.
            LocalNotification.UnscheduleAll();
            LocalNotification.Shedule(new LocalNotification(1, "chest ready") { when = _noon, tag = "chest" });
            LocalNotification.Shedule(new LocalNotification(2, "come back") { when = _noon.AddHours(1), period = TimeSpan.FromDays(1) });
            // After this call, storage holds only id 2, so unscheduling rewrites the stored list.
            LocalNotification.Unschedule(1);

            Assert.Null(LocalNotification.FindScheduled(1));
            Assert.Equal("come back", LocalNotification.FindScheduled(2).message);
            Assert.Equal(new[] { 2 }, _storage.saved.Select(n => n.id));
            Assert.Equal(-1, LocalNotification.startReasonNotificationId);

            // Reports the scheduled entries to analytics, then clears them. Id 2 is due in the
            // future, so its seconds since showing are negative. The -1 start reason reaches
            // analytics as null.
            LocalNotification.UnsheduleAndSendAnalytics();

            Assert.Equal(2, _analytics.infos.Single().id);
            Assert.True(_analytics.infos.Single().secondsFromNotificationShowed < 0);
            Assert.Null(_analytics.startReason);
            Assert.Empty(LocalNotification.GetSheduledNotifications());
            Assert.Empty(_storage.saved);
        }

        [Fact]
        public void SheduleWithTheSameIdReplacesTheEntry()
        {
            var service = new RecordingService();
            LocalNotification.Initialize(service, _storage, _analytics);
            // Clears earlier entries; the call-order check below skips every call before the first
            // "schedule 7" anyway.
            LocalNotification.UnscheduleAll();
            LocalNotification.Shedule(new LocalNotification(7, "first") { when = _noon });
            // Scheduling an id that already exists unschedules it on the service before scheduling
            // again, and only the newer message remains.
            LocalNotification.Shedule(new LocalNotification(7, "second") { when = _noon });

            Assert.Equal("second", LocalNotification.GetSheduledNotifications().Single().message);
            Assert.Equal(new[] { "schedule 7", "unschedule 7", "schedule 7" }, service.calls.Skip(service.calls.IndexOf("schedule 7")));
        }

        [Fact]
        public void StoreAndRestoreRoundTrip_LeavesSilentAndPeriodUnset()
        {
            // The newline in the message checks that multi-line text survives the round trip.
            var original = new LocalNotification(3, "line one\nline two") { title = "Title", when = _noon, tag = "tag" };
            original.UserData.SetNotDefaultValue("chest", "gold");
            var data = new Dictionary<string, string>();
            original.Store(new InfoStorage(data));

            // The target starts with stale silent, period and user data. Restore leaves silent and
            // period null and drops the old key, so it replaces the values rather than merging
            // into them.
            var restored = new LocalNotification(9, "stale") { silent = true, period = TimeSpan.FromHours(1) };
            restored.UserData.SetNotDefaultValue("old", "value");
            restored.Restore(new InfoStorage(data));

            Assert.Equal(original, restored);
            Assert.Equal(original.message, restored.message);
            Assert.Equal(_noon, restored.when);
            Assert.Null(restored.silent);
            Assert.Null(restored.period);
            Assert.Equal("gold", restored.UserData.GetString("chest"));
            Assert.False(restored.UserData.Contains("old"));
        }

        [Fact]
        public void SilentPolicy_QuietOutsideDayHours_UnlessSilentIsSet()
        {
            var policy = new LocalNotificationSilentPolicyDefault();
            // Boundaries of the quiet hours: 06:59 is silent, 07:00 and 20:59 are not, and 21:00
            // is silent again.
            Assert.True(policy.IsNotificationShouldBeSilent(_noon.Date.AddHours(6).AddMinutes(59)));
            Assert.False(policy.IsNotificationShouldBeSilent(_noon.Date.AddHours(7)));
            Assert.False(policy.IsNotificationShouldBeSilent(_noon.Date.AddHours(20).AddMinutes(59)));
            Assert.True(policy.IsNotificationShouldBeSilent(_noon.Date.AddHours(21)));

            var service = new RecordingService();
            LocalNotification.Initialize(service, _storage, _analytics);
            // Scheduled at 23:00 with silent unset, the policy makes it silent; an explicit silent
            // = false in the next call overrides the policy.
            LocalNotification.Shedule(new LocalNotification(4, "night") { when = _noon.Date.AddHours(23) });
            LocalNotification.Shedule(new LocalNotification(5, "loud night") { when = _noon.Date.AddHours(23), silent = false });
            Assert.True(service.silent[4]);
            Assert.False(service.silent[5]);
        }

        /// <summary>
        /// Copies the list on both store and restore, so later changes to either list do not reach
        /// the other.
        /// </summary>
        private sealed class MemoryStorage : ILocalNotificationStorage
        {
            public List<LocalNotification> saved = new List<LocalNotification>();

            public List<LocalNotification> Restore()
            {
                return new List<LocalNotification>(saved);
            }

            public void Store(List<LocalNotification> list)
            {
                saved = new List<LocalNotification>(list);
            }
        }

        /// <summary>
        /// Keeps only the arguments of the last report.
        /// </summary>
        private sealed class Analytics : INotificationAnalytics
        {
            public List<INotificationInfo> infos;
            public int? startReason;

            public void ReportNotificationsStatiscics(List<INotificationInfo> infos, int? startReasonNotificationId)
            {
                this.infos = infos;
                startReason = startReasonNotificationId;
            }
        }

        /// <summary>
        /// Records each Schedule and Unschedule as text such as "schedule 7" and keeps the last
        /// silent flag given per id. It reports no launch URL and a start reason of -1.
        /// </summary>
        private sealed class RecordingService : ILocalNotificationService
        {
            public readonly List<string> calls = new List<string>();
            public readonly Dictionary<int, bool> silent = new Dictionary<int, bool>();

            public string launchURL
            {
                get { return null; }
            }

            public int startReasonNotificationId
            {
                get { return -1; }
            }

            public void ClearStartReason()
            {
            }

            public void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires, string image, string messageOnImage)
            {
                calls.Add("schedule " + id);
                this.silent[id] = silent;
            }

            public void Unschedule(int id)
            {
                calls.Add("unschedule " + id);
            }

            public void UnscheduleAll()
            {
                calls.Add("unschedule all");
            }
        }
    }
}
