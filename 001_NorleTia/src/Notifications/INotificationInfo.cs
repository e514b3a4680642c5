/*
 * Declares read-only notification data: id, tag, title, message and secondsFromNotificationShowed.
 */
namespace NorleTia.Notifications
{
    public interface INotificationInfo
    {
        int id { get; }

        string tag { get; }

        int secondsFromNotificationShowed { get; }

        string message { get; }

        string title { get; }
    }
}
