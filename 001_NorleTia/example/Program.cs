// The library's example: plans named notifications, spaces them with the schedulers and schedules them as local
// notifications, then drives a social network whose commands complete on their own.
namespace NorleTia.Example
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using NorleTia.Data;
    using NorleTia.Notifications;
    using NorleTia.Schedule;
    using NorleTia.Social;
    using UnityEngine;

    internal static class Program
    {
        private static void Main()
        {
            // The data path points at a folder under the system temp path, created before the
            // storage file inside it is named, so writing to that file can succeed.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "norletia-example");
            Directory.CreateDirectory(Application.persistentDataPath);
            var storage = new FileNotificationStorage(Path.Combine(Application.persistentDataPath, "notifications.json"));
            // Storage and analytics are handed to LocalNotification before any notification is
            // planned or scheduled.
            LocalNotification.Initialize(storage, new ConsoleAnalytics());
            PlanNotifications();
            RunSocialNetwork();
        }

        private static void PlanNotifications()
        {
            // One captured time anchors every offset below, so the relative times agree with each
            // other.
            var now = DateTime.Now;
            Notification.UpdateGlobalContext("player", "Ann");
            Notification.UpdateNotificationTime("chest_ready", now.AddMinutes(30));
            Notification.UpdateNotificationContext("chest_ready", "chest", "gold chest");
            // come_back gets the same moment as chest_ready, so two notifications share one time
            // here.
            Notification.UpdateNotificationTime("come_back", now.AddMinutes(30));
            Notification.UpdateNotificationTime("daily_bonus", now.AddHours(1), 3, TimeSpan.FromDays(1));
            // The expiry is one day after the first daily_bonus time, at now plus 25 hours.
            Notification.UpdateNotificationExpireTime("daily_bonus", now.AddHours(1).AddDays(1));
            // Tomorrow at 19:00 whatever the time now: today's midnight, plus one day, plus 19
            // hours.
            Notification.UpdateNotificationExactTime("tournament", now.Date.AddDays(1).AddHours(19));

            // The schedulers are applied in this order, Scheduler then
            // SplitSameTimeNotifScheduler, before any notification reaches the setter.
            Notification.ApplyScheduler(new Scheduler());
            Notification.ApplyScheduler(new SplitSameTimeNotifScheduler(10));
            // Clearing comes before SetNotifications, so this run's notifications, numbered from 1
            // again by the setter, are scheduled only after the earlier ones are unscheduled.
            LocalNotification.UnscheduleAll();
            Notification.SetNotifications(new LocalNotificationSetter());

            Console.WriteLine("Scheduled notifications:");
            foreach (var n in LocalNotification.GetSheduledNotifications())
            {
                Console.WriteLine("  #{0} {1:yyyy-MM-dd HH:mm} {2}: {3}", n.id, n.when, n.tag, n.message);
            }
        }

        private static void RunSocialNetwork()
        {
            var network = new ExampleNetwork(new ExampleFactory());
            network.OnLoadingStarted += () => Console.WriteLine("social: loading started");
            network.OnLoadingFinished += () => Console.WriteLine("social: loading finished");
            network.Init(ok => Console.WriteLine("social: init {0}", ok));
            network.Login(token => Console.WriteLine("social: login, token {0}", token));
            network.LoadUserData(user => Console.WriteLine("social: user {0} '{1}'", user.id, user.name));
            network.MakePost(new SNPostData(), ok => Console.WriteLine("social: posted {0}", ok));
            // The List copy is there for ConvertAll, which turns each friend to invite into its
            // invite token for printing.
            network.friendsController.LoadAllFriends(() => Console.WriteLine("social: friends installed {0}, to invite {1}",
                string.Join(",", network.friendsController.allInstalledFriends),
                string.Join(",", new List<SNInviteFriend>(network.friendsController.allInviteFriends).ConvertAll(x => x.inviteToken))));
            // The handler is subscribed before InviteFriends is called, because an invite here
            // completes as soon as it runs.
            network.friendsController.OnFriendsInvited += ids => Console.WriteLine("social: invited {0}", string.Join(",", ids));
            network.friendsController.InviteFriends(new[] { "friend-2" }, "Join me", "Let's play");
        }

        /// <summary>
        /// Turns each planned time into a local notification; the context fills the message.
        /// </summary>
        private sealed class LocalNotificationSetter : ISetNotification
        {
            /// <summary>
            /// Pre-incremented below, so the first id is 1 and each call takes the next.
            /// </summary>
            private int _nextId;

            public void SetNotification(string name, DateTime time, DateTime? expiresOn, Dictionary<string, object> context)
            {
                // The message is the name followed by each context pair as key=value:
                // "chest_ready" with chest set to "gold chest" gives "chest_ready chest=gold
                // chest"; a null context leaves only the name.
                var text = name;
                if (context != null)
                {
                    foreach (var pair in context)
                    {
                        text += " " + pair.Key + "=" + pair.Value;
                    }
                }

                // title and tag both carry the name; expiresOn passes through as the expiry, null
                // when there is none.
                LocalNotification.Shedule(new LocalNotification(++_nextId, text) { title = name, tag = name, when = time, expirationTime = expiresOn });
            }
        }

        private sealed class FileNotificationStorage : ILocalNotificationStorage
        {
            private readonly string _path;

            public FileNotificationStorage(string path)
            {
                _path = path;
            }

            public List<LocalNotification> Restore()
            {
                // A missing file reads as "[]", so the first run restores an empty list.
                return InfoStorageExtensions.FromJson<LocalNotification>(File.Exists(_path) ? File.ReadAllText(_path) : "[]");
            }

            public void Store(List<LocalNotification> list)
            {
                // Each store rewrites the whole file with the list as one JSON array.
                File.WriteAllText(_path, list.ToJson());
            }
        }

        private sealed class ConsoleAnalytics : INotificationAnalytics
        {
            public void ReportNotificationsStatiscics(List<INotificationInfo> infos, int? startReasonNotificationId)
            {
                // A null start reason prints as an empty value.
                Console.WriteLine("notifications report: {0} scheduled, start reason {1}", infos.Count, startReasonNotificationId);
            }
        }
    }
}
