// Stand-in for the Android mobile notifications plug-in (Unity.Notifications.Android): channels and scheduled
// notifications are kept in memory; off-device the app is never opened from a notification.
namespace Unity.Notifications.Android
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Only two of the plug-in's importance levels exist here; the plug-in also has None and High,
    /// and these two keep its values.
    /// </summary>
    public enum Importance
    {
        Low = 2,
        Default = 3,
    }

    // Off-device a channel is known by its id alone.
    public struct AndroidNotificationChannel
    {
        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id;
        }

        public string Id { get; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public DateTime FireTime { get; set; }
        public TimeSpan? RepeatInterval { get; set; }
        public string LargeIcon { get; set; }
        public string IntentData { get; set; }
    }

    public class AndroidNotificationIntentData
    {
        public int Id { get; }
        public AndroidNotification Notification { get; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly HashSet<string> _channels = new HashSet<string>();
        private static readonly Dictionary<int, AndroidNotification> _scheduled = new Dictionary<int, AndroidNotification>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            _channels.Add(channel.Id);
        }

        public static void SendNotificationWithExplicitID(AndroidNotification notification, string channelId, int id)
        {
            if (!_channels.Contains(channelId))
            {
                throw new InvalidOperationException("Notification channel is not registered: " + channelId);
            }

            _scheduled[id] = notification;
        }

        public static void CancelScheduledNotification(int id)
        {
            _scheduled.Remove(id);
        }

        public static void CancelAllScheduledNotifications()
        {
            _scheduled.Clear();
        }

        public static AndroidNotificationIntentData GetLastNotificationIntent()
        {
            return null;
        }
    }
}
