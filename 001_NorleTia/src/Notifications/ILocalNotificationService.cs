namespace NorleTia.Notifications
{
    using System;

    public interface ILocalNotificationService
    {
        string launchURL { get; }

        /// <summary>
        /// -1 when the app was not started by a notification.
        /// </summary>
        int startReasonNotificationId { get; }

        void ClearStartReason();

        void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires,
                      string image, string messageOnImage);

        void Unschedule(int id);

        void UnscheduleAll();
    }
}
