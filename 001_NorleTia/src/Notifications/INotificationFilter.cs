/*
 * Declares one step that maps a sequence of notifications to another sequence.
 */
namespace NorleTia.Notifications
{
    using System.Collections.Generic;

    public interface INotificationFilter
    {
        IEnumerable<Notification> Filter(IEnumerable<Notification> notifications);
    }
}
