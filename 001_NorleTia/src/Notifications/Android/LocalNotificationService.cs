/*
 * The constructor registers both channels before any send, and Schedule passes the caller's id to
 * the plug-in unchanged. Each get reads the start reason afresh from the plug-in's last
 * notification intent. ClearStartReason only sets a local flag, after which launchURL is null and
 * startReasonNotificationId is -1 for the rest of this instance's life, while the plug-in itself
 * keeps the intent.
 */
namespace NorleTia.Notifications.Android
{
    using System;
    using Unity.Notifications.Android;

    /// <summary>
    /// Schedules through the Android notifications plug-in: silent notifications go to a low-importance channel.
    /// The plug-in has no expiry, so it is left out; the image is shown as the large icon and opens as the launch URL.
    /// </summary>
    public class LocalNotificationService : ILocalNotificationService
    {
        private const string Channel = "norletia.default";
        private const string SilentChannel = "norletia.silent";
        private bool _startReasonCleared;

        public LocalNotificationService()
        {
            AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(Channel, "Notifications", "Game notifications", Importance.Default));
            AndroidNotificationCenter.RegisterNotificationChannel(new AndroidNotificationChannel(SilentChannel, "Silent notifications", "Game notifications without sound", Importance.Low));
        }

        public string launchURL
        {
            get
            {
                var intent = GetStartIntent();
                // IntentData holds what Schedule stored, which is the image string, so that is the
                // URL reported.
                return intent == null ? null : intent.Notification.IntentData;
            }
        }

        public int startReasonNotificationId
        {
            get
            {
                var intent = GetStartIntent();
                // -1 is the interface's value for a start that no notification caused.
                return intent == null ? -1 : intent.Id;
            }
        }

        public void ClearStartReason()
        {
            _startReasonCleared = true;
        }

        public void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires,
                             string image, string messageOnImage)
        {
            var notification = new AndroidNotification
            {
                Title = title,
                Text = message,
                FireTime = when,
                RepeatInterval = period,
                LargeIcon = image,
                IntentData = image,
            };
            // The silent flag picks the channel, so importance comes from the channel registered
            // in the constructor, not from the notification itself.
            AndroidNotificationCenter.SendNotificationWithExplicitID(notification, silent ? SilentChannel : Channel, id);
        }

        public void Unschedule(int id)
        {
            AndroidNotificationCenter.CancelScheduledNotification(id);
        }

        public void UnscheduleAll()
        {
            AndroidNotificationCenter.CancelAllScheduledNotifications();
        }

        private AndroidNotificationIntentData GetStartIntent()
        {
            return _startReasonCleared ? null : AndroidNotificationCenter.GetLastNotificationIntent();
        }
    }
}
