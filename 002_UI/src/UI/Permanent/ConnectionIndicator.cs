/*
 * Turns PingService connection states into windows: Error closes the bad-connection window, shuts
 * down the tutorial and shows a message box with a restart button; Warning opens the
 * bad-connection window; any other state closes it. Init subscribes and applies the current state
 * at once, while Restart and OnDestroy unsubscribe. The handler is static and keeps no
 * per-instance state.
 */
using Audio;
using NorleTia;
using NorleTia.WinSystem;
using Main;
using Networking;
using UI.Windows.Common;
using UI.Windows.Match3;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace UI.Permanent
{
    public class ConnectionIndicator : MonoBehaviour
    {       
        /// <summary>
        /// Null before Init and again after Restart or OnDestroy.
        /// </summary>
        private PingService _pingService;

        public void Init()
        {
            _pingService = SingletonBehaviour<PingService>.instance;
            _pingService.OnConnectionStateChanged += ConnectionStateChangedHandler;
            // Applies the current state right away, so an error or warning that already exists is
            // shown without waiting for a change.
            ConnectionStateChangedHandler(_pingService.connectionState);
        }

        public void Restart()
        {
            if (_pingService != null)
            {
                _pingService.OnConnectionStateChanged -= ConnectionStateChangedHandler;
                // The handler runs once more as on recovery, closing the warning window, and then
                // the service reference is dropped.
                ConnectionStateChangedHandler(EConnectionState.Normal);
                _pingService = null;
            }
        }

        private void OnDestroy()
        {
            if (_pingService != null)
            {
                _pingService.OnConnectionStateChanged -= ConnectionStateChangedHandler;
                _pingService = null;
            }
        }

        private static void ConnectionStateChangedHandler(EConnectionState newState)
        {
            switch (newState)
            {
                case EConnectionState.Error:
                    // The bad-connection window is closed before the error box opens, so both are
                    // not shown at once.
                    if (WinManager.instance.IsWindowOpened(EWindowType.BadConnection))
                    {
                        WinManager.instance.CloseWindow(EWindowType.BadConnection);
                    }
                    Game.ShutdownTutorial();
                    WndMessageBox.ShowLocalized(
                        "ET_CONNECTION_ERROR",
                        new[]
                        {
                            new MessageBoxButtonInfo
                            {
                                type = UI.Windows.Match3.Wnd.MessageBox.MessageBoxButtonType.CustomGreen,
                                customButtonTitle = "ET_RESTART",
                                onPressButton = Game.RestartGame
                            }
                        });
                    break;
                case EConnectionState.Warning:
                    // Being static, the handler gets the service from the singleton rather than
                    // from the field.
                    WinManager.instance.ShowWindow(new BadConnectionWindowInfo(SingletonBehaviour<PingService>.instance));
                    break;
                // Handles Normal and any other state that is neither Error nor Warning.
                default:
                    if (WinManager.instance.IsWindowOpened(EWindowType.BadConnection))
                    {
                        WinManager.instance.CloseWindow(EWindowType.BadConnection);
                    }
                    break;
            }
        }
    }
}
