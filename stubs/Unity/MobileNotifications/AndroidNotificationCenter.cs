// Stand-in for the Android mobile notifications plug-in (Unity.Notifications.Android): channels and scheduled
// notifications are kept in memory; off-device the app is never opened from a notification.
namespace Unity.Notifications.Android
{
    using System;
    using System.Collections.Generic;

    public enum Importance
    {
        None = 0,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public struct AndroidNotificationChannel
    {
        public AndroidNotificationChannel(string id, string name, string description, Importance importance)
        {
            Id = id;
            Name = name;
            Description = description;
            Importance = importance;
        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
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
        public int Id { get; set; }
        public string Channel { get; set; }
        public AndroidNotification Notification { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly Dictionary<string, AndroidNotificationChannel> _channels = new Dictionary<string, AndroidNotificationChannel>();
        private static readonly Dictionary<int, AndroidNotificationIntentData> _scheduled = new Dictionary<int, AndroidNotificationIntentData>();

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            _channels[channel.Id] = channel;
        }

        public static void SendNotificationWithExplicitID(AndroidNotification notification, string channelId, int id)
        {
            if (!_channels.ContainsKey(channelId))
            {
                throw new InvalidOperationException("Notification channel is not registered: " + channelId);
            }

            _scheduled[id] = new AndroidNotificationIntentData { Id = id, Channel = channelId, Notification = notification };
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
