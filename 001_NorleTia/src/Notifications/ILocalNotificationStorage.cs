/*
 * Declares storing a list of LocalNotification entries and restoring such a list.
 */
namespace NorleTia.Notifications
{
    using System.Collections.Generic;

    public interface ILocalNotificationStorage
    {
        List<LocalNotification> Restore();

        void Store(List<LocalNotification> list);
    }
}
