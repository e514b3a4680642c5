/*
 * Declares one report call taking notification infos and an optional start-reason notification id.
 */
namespace NorleTia.Notifications
{
    using System.Collections.Generic;

    public interface INotificationAnalytics
    {
        void ReportNotificationsStatiscics(List<INotificationInfo> infos, int? startReasonNotificationId);
    }
}
