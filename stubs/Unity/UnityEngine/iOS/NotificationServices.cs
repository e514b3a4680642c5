// Stand-in for the iOS device's local notifications (UnityEngine.iOS): the scheduled list is kept in memory, and a
// notification counts as delivered once its fire date has passed. A registration gets the device a new token, handed
// out on the frame loop, as the device answers later.
namespace UnityEngine.iOS
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Security.Cryptography;

    public enum CalendarUnit
    {
        Day = 16,
        Hour = 32,
        Minute = 64,
        Week = 8192,
    }

    [Flags]
    public enum NotificationType
    {
        None = 0,
        Badge = 1,
        Sound = 2,
        Alert = 4,
    }

    public sealed class LocalNotification
    {
        public static string defaultSoundName = "default";

        public DateTime fireDate;
        public string alertTitle;
        public string alertBody;
        public string soundName;
        public CalendarUnit repeatInterval;
        public IDictionary userInfo = new Dictionary<string, object>();
    }

    public static class NotificationServices
    {
        private static readonly List<LocalNotification> _scheduled = new List<LocalNotification>();
        private static readonly List<LocalNotification> _delivered = new List<LocalNotification>();

        public static byte[] deviceToken { get; private set; }

        public static LocalNotification[] scheduledLocalNotifications
        {
            get
            {
                Deliver();
                return _scheduled.ToArray();
            }
        }

        public static LocalNotification[] localNotifications
        {
            get
            {
                Deliver();
                return _delivered.ToArray();
            }
        }

        public static void RegisterForNotifications(NotificationType notificationTypes)
        {
            var token = RandomNumberGenerator.GetBytes(32);
            Engine.Post(() => deviceToken = token);
        }

        public static void ScheduleLocalNotification(LocalNotification notification)
        {
            _scheduled.Add(notification);
        }

        public static void CancelLocalNotification(LocalNotification notification)
        {
            _scheduled.Remove(notification);
        }

        public static void CancelAllLocalNotifications()
        {
            _scheduled.Clear();
        }

        public static void ClearLocalNotifications()
        {
            _delivered.Clear();
        }

        private static void Deliver()
        {
            var now = DateTime.Now;
            // A repeating notification (repeatInterval not zero) is never moved to the delivered
            // list in this stub and stays scheduled forever, whereas iOS fires it at its fire date
            // and again each interval.
            foreach (var n in _scheduled.FindAll(x => x.fireDate <= now && x.repeatInterval == 0))
            {
                _scheduled.Remove(n);
                _delivered.Add(n);
            }
        }
    }
}
