using System;

namespace Notifications
{
    /// <summary>
    /// Starts the notifications library for the game: local notifications and the push token. Init may run again after each
    /// model restart.
    /// </summary>
    public class NotificationsInitializer : Singleton<NotificationsInitializer>
    {
        public void Init()
        {
            throw new NotImplementedException("ui");
        }
    }
}
