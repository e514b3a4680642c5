using System;
using System.Linq;
using Model.Chest;
using NorleTia.Notifications;

namespace Model.Impl.Notifications
{
    /// <summary>
    /// The game's producers of local notifications (chest ready times and the like), fed to the notifications library.
    /// </summary>
    public class NotificationEmitterContainer
    {
        /// <summary>
        /// Due when each chest being unlocked gets ready; the name is its text's locale key.
        /// </summary>
        private const string ChestReady = "NOTIF_CHEST_READY";

        private readonly IGameModel _model;

        public NotificationEmitterContainer(IGameModel model)
        {
            _model = model;
            _model.eventManager.OnEventsChanged += OnEventsChanged;
        }

        /// <summary>
        /// Drops what was built for the disposed model.
        /// </summary>
        public void Restart()
        {
            _model.eventManager.OnEventsChanged -= OnEventsChanged;
            Notification.DeleteNotification(ChestReady);
        }

        private void OnEventsChanged()
        {
            var now = DateTime.Now;
            Notification.UpdateNotificationTime(ChestReady, _model.eventManager
                .GetEvents<IChestInSlot>(x => x.state == ChestInSlotState.Active && x.remaining > TimeSpan.Zero)
                .Select(x => now + x.remaining).ToArray());
        }
    }
}
