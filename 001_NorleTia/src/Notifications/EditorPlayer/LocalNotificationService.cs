namespace NorleTia.Notifications.EditorPlayer
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The editor and desktop players show no notifications: the service keeps the schedule itself and logs it.
    /// Nothing starts a desktop player from a notification, so the start reason stays -1.
    /// </summary>
    public class LocalNotificationService : ILocalNotificationService
    {
        private const string TAG = "LocalNotificationService";
        private readonly Dictionary<int, DateTime> _scheduled = new Dictionary<int, DateTime>();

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

        public void Schedule(int id, string title, string message, DateTime when, bool silent, TimeSpan? period, DateTime? expires,
                             string image, string messageOnImage)
        {
            _scheduled[id] = when;
            Log.Write(TAG, "#{0} '{1}' at {2}, silent: {3}, period: {4}, expires: {5}", id, title, when, silent, period, expires);
        }

        public void Unschedule(int id)
        {
            if (_scheduled.Remove(id))
            {
                Log.Write(TAG, "#{0} unscheduled", id);
            }
        }

        public void UnscheduleAll()
        {
            Log.Write(TAG, "all {0} unscheduled", _scheduled.Count);
            _scheduled.Clear();
        }
    }
}
