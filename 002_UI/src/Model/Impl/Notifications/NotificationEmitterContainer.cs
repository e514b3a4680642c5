using System;

namespace Model.Impl.Notifications
{
    /// <summary>
    /// The game's producers of local notifications (chest ready times and the like), fed to the notifications library.
    /// </summary>
    public class NotificationEmitterContainer
    {
        private readonly IGameModel _model;

        public NotificationEmitterContainer(IGameModel model)
        {
            _model = model;
        }

        /// <summary>
        /// Drops what was built for the disposed model.
        /// </summary>
        public void Restart()
        {
            throw new NotImplementedException("ui");
        }
    }
}
