using System;
using System.Collections.Generic;
using NorleTia;
using NorleTia.Data;
using NorleTia.Notifications;
using NorleTia.Schedule;
using UnityEngine;

namespace Notifications
{
    /// <summary>
    /// Starts the notifications library for the game: local notifications and the push token. Init may run again after each
    /// model restart. While the game runs nothing is scheduled: on pause the planned notifications are moved into the
    /// daytime, spaced and scheduled; on resume they are reported and unscheduled.
    /// </summary>
    public class NotificationsInitializer : Singleton<NotificationsInitializer>, ILocalNotificationStorage, INotificationAnalytics,
        ISetNotification
    {
        private const string StorageKey = "notifications.local";
        private readonly LocalNotificationSilentPolicyDefault _silentPolicy = new LocalNotificationSilentPolicyDefault();
        private PauseListener _listener;
        private int _lastId;

        public void Init()
        {
            if (_listener)
                return;
            LocalNotification.Initialize(this, this);
            NotificationToken.AskForPermissions();
            OnPause(false);
            _listener = new GameObject("Notifications").DontDestroyOnLoad().AddComponent<PauseListener>();
        }

        private void OnPause(bool pause)
        {
            if (!pause)
            {
                LocalNotification.UnsheduleAndSendAnalytics();
                return;
            }

            var plan = new CompositionOfSchedulers();
            plan.Add(new EventTimeRemapper(ToDaytime));
            plan.Add(new SplitSameTimeNotifScheduler(10));
            Notification.ApplyScheduler(plan);
            LocalNotification.UnscheduleAll();
            _lastId = 0;
            Notification.SetNotifications(this);
        }

        /// <summary>
        /// A time in the silent hours moves to the start of the next day time.
        /// </summary>
        private DateTime ToDaytime(DateTime time)
        {
            if (!_silentPolicy.IsNotificationShouldBeSilent(time))
                return time;
            return (time.Hour < _silentPolicy.dayStartHour ? time.Date : time.Date.AddDays(1)).AddHours(_silentPolicy.dayStartHour);
        }

        public void SetNotification(string name, DateTime time, DateTime? expiresOn, Dictionary<string, object> context)
        {
            // A time already gone (a chest that got ready meanwhile) is not shown.
            if (time <= DateTime.Now)
                return;
            var text = Locale.currentLocale?.GetText(name, context) ?? name;
            LocalNotification.Shedule(new LocalNotification(++_lastId, text) { tag = name, when = time, expirationTime = expiresOn });
        }

        public List<LocalNotification> Restore()
        {
            return InfoStorageExtensions.FromJson<LocalNotification>(PlayerPrefs.GetString(StorageKey, "[]"));
        }

        public void Store(List<LocalNotification> list)
        {
            PlayerPrefs.SetString(StorageKey, list.ToJson());
            PlayerPrefs.Save();
        }

        public void ReportNotificationsStatiscics(List<INotificationInfo> infos, int? startReasonNotificationId)
        {
            Log.Trace("[Analytics] notifications: user {0}, {1} scheduled, started by {2}",
                Main.Game.GetModel()?.userInfo.userId, infos.Count, startReasonNotificationId);
        }

        private class PauseListener : MonoBehaviour
        {
            private void OnApplicationPause(bool pause)
            {
                instance.OnPause(pause);
            }
        }
    }
}
