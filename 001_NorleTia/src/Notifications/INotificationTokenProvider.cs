/*
 * Declares a readable token string and a call that asks for permissions.
 */
namespace NorleTia.Notifications
{
    public interface INotificationTokenProvider
    {
        string token { get; }

        void AskForPermissions();
    }
}
