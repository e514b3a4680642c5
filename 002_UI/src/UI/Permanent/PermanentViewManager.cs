/*
 * Sets up the persistent UI services once per game run: blur, blackout, connection indicator,
 * notifications and audio. It also subscribes to the model's restart. On restart it resets the
 * connection indicator and window manager and clears the flag, so the next Init call does the
 * whole setup again.
 */
using Audio;
using NorleTia;
using UI.Windows;
using UI.Windows.Common;
using UnityEngine;

namespace UI.Permanent
{
    public class PermanentViewManager : ResourceSingletonBehaviour<PermanentViewManager>
    {
        [SerializeField] protected WindowBackBlur _blur;
        [SerializeField] protected WindowManager _manager;
        [SerializeField] protected WindowBlackout _blackout;
        [SerializeField] protected AudioContainer _audioContainer;
        [SerializeField] protected ConnectionIndicator _connectionIndicator;

        private Model.IGameModel _model;
        private bool _isInit;

        public void Init()
        {
            // Guards against a second setup, which would subscribe to OnRestart and the ping
            // service twice.
            if (_isInit == false)
            {
                _model = Main.Game.GetModel();
                _model.OnRestart += Restart;

                _blur.Init();
                _blackout.Init();
                _connectionIndicator.Init();
                Notifications.NotificationsInitializer.instance.Init();
                M3AudioController.Init(_model, _audioContainer);

                _isInit = true;

                // Keeps the device screen from sleeping while the game runs.
                if (Screen.sleepTimeout != SleepTimeout.NeverSleep)
                {
                    Screen.sleepTimeout = SleepTimeout.NeverSleep;
                }
            }
        }

        private void Restart()
        {
            _connectionIndicator.Restart();
            // Unsubscribing here lets the next Init add exactly one Restart subscription.
            _model.OnRestart -= Restart;
            _manager.Restart();
            _isInit = false;
        }
    }
}
