/*
 * Decides silence from the hour of the fire time: hours from dayStartHour (inclusive) to
 * dayEndHour (exclusive) are daytime and not silent. With the defaults, 20:59 is audible, while
 * 21:00 and 6:59 are silent.
 */
namespace NorleTia.Notifications
{
    using System;

    public class LocalNotificationSilentPolicyDefault : ILocalNotificationSilentPolicy
    {
        private const int DAY_START_HOUR = 7;
        private const int DAY_END_HOUR = 21;
        public LocalNotificationSilentPolicyDefault()
        {
            dayStartHour = DAY_START_HOUR;
            dayEndHour = DAY_END_HOUR;
        }
        public int dayStartHour
        {
            get;
            set;
        }

        public int dayEndHour
        {
            get;
            set;
        }

        #region ILocalNotificationSilentPolicy Members

        public bool IsNotificationShouldBeSilent(DateTime when)
        {
            int hour = when.Hour;
            // Only the hour counts, so minutes never change the outcome.
            var dayTime = hour >= dayStartHour && hour < dayEndHour;
            return !dayTime;
        }
        #endregion

    }
}
