namespace NorleTia.Notifications.WebGL
{
    using System;

    /// <summary>
    /// No-op service for WebGL: nothing is scheduled, and there is never a start reason.
    /// </summary>
    public class LocalNotificationService : ILocalNotificationService
    {
        #region ILocalNotificationService Members

        public string launchURL
        {
            get { return null; }
        }

        public int startReasonNotificationId
        {
            get { return -1; }
        }

        public void ClearStartReason() { }

        public void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires,
                             string image, string messageOnImage) { }

        public void Unschedule(int id) { }

        public void UnscheduleAll() { }
        #endregion

    }
}
