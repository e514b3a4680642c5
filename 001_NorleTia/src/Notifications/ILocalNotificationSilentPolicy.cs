/*
 * Declares one check that says, for a given notification time, whether it should be silent.
 */
namespace NorleTia.Notifications
{
    using System;

    public interface ILocalNotificationSilentPolicy
    {
        bool IsNotificationShouldBeSilent(DateTime when);
    }
}
