/*
 * Each notification carries its id and the image string in userInfo, and a lookup by id scans the
 * scheduled list and casts that entry. Schedule first cancels any notification with the same id,
 * so each id has at most one notification scheduled through it. The start reason is the last
 * delivered local notification. ClearStartReason empties the delivered list, so afterwards
 * launchURL reads null and the id reads -1.
 */
namespace NorleTia.Notifications.iOS
{
    using System;
    using System.Collections.Generic;
    using UnityEngine.iOS;
    using IosNotification = UnityEngine.iOS.LocalNotification;

    /// <summary>
    /// Schedules through the iOS notification services. The id rides in userInfo; iOS repeats only by whole calendar
    /// units and has no expiry, so other periods fire once and expiry is left out.
    /// </summary>
    public class LocalNotificationService : ILocalNotificationService
    {
        private const string IdKey = "id";
        private const string UrlKey = "url";

        public string launchURL
        {
            get
            {
                var n = GetStartNotification();
                return n == null ? null : n.userInfo[UrlKey] as string;
            }
        }

        public int startReasonNotificationId
        {
            get
            {
                var n = GetStartNotification();
                return n == null ? -1 : (int)n.userInfo[IdKey];
            }
        }

        public void ClearStartReason()
        {
            NotificationServices.ClearLocalNotifications();
        }

        public void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires,
                             string image, string messageOnImage)
        {
            // Cancelling first keeps a rescheduled id from leaving its earlier notification
            // behind.
            Unschedule(id);
            var notification = new IosNotification
            {
                fireDate = when,
                alertTitle = title,
                alertBody = message,
                soundName = silent ? null : IosNotification.defaultSoundName,
                repeatInterval = period.HasValue ? ToCalendarUnit(period.Value) : 0,
            };
            notification.userInfo[IdKey] = id;
            notification.userInfo[UrlKey] = image;
            NotificationServices.ScheduleLocalNotification(notification);
        }

        public void Unschedule(int id)
        {
            foreach (var n in NotificationServices.scheduledLocalNotifications)
            {
                // Every match is cancelled, not only the first.
                if ((int)n.userInfo[IdKey] == id)
                {
                    NotificationServices.CancelLocalNotification(n);
                }
            }
        }

        public void UnscheduleAll()
        {
            NotificationServices.CancelAllLocalNotifications();
        }

        private static IosNotification GetStartNotification()
        {
            var delivered = NotificationServices.localNotifications;
            // The newest delivered notification, last in the list, counts as the one that started
            // the app.
            return delivered.Length == 0 ? null : delivered[delivered.Length - 1];
        }

        private static CalendarUnit ToCalendarUnit(TimeSpan period)
        {
            var units = new Dictionary<TimeSpan, CalendarUnit>
            {
                { TimeSpan.FromMinutes(1), CalendarUnit.Minute },
                { TimeSpan.FromHours(1), CalendarUnit.Hour },
                { TimeSpan.FromDays(1), CalendarUnit.Day },
                { TimeSpan.FromDays(7), CalendarUnit.Week },
            };
            CalendarUnit unit;
            // Only exact matches map: 24 hours equals TimeSpan.FromDays(1) and gives Day, while 90
            // minutes finds no entry and gives 0.
            return units.TryGetValue(period, out unit) ? unit : 0;
        }
    }
}
