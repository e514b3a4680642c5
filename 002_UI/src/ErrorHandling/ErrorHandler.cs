/*
 * Reacts to network and server failures by reconnecting quietly when it can, and otherwise by
 * restarting the game. Exceptions with the server's closed-stream message, any exception while the
 * ping service reports an error, and ping timeouts go to CheckForSilentReconnectOrRestart; server
 * error replies restart directly. _lastError carries the reason into the restart log and is
 * cleared after use. After Dispose, every public entry point does nothing.
 */
using BestHTTP.Extensions;
using NorleTia;
using NorleTia.AssetsManager;
using Main;
using Networking;
using System;
using System.Diagnostics;
using UnityEngine;

namespace ErrorHandling
{
    public class ErrorHandler : IErrorHandler
    {
        public SocketReconnector socketReconnector { get; set; }
        public ErrorHandlingPolicy assetBundlesErrorHandlingPolicy { get; private set; }

        /// <summary>
        /// Seconds after a resume within which a failure calls RestartGame directly instead of
        /// going through ShowError.
        /// </summary>
        private const double TIME_LIMIT_FOR_SILENT_RESTART = 2.0;

        private bool _isRestartPended;

        private string _lastError;

        private Stopwatch _whenApplicationResumed;

        private bool _isDisposed;

        /// <summary>
        /// Created once only for its Message, which is compared with incoming exceptions to spot a
        /// server-closed stream.
        /// </summary>
        private readonly Exception _unexpectedCloseException = ExceptionHelper.ServerClosedTCPStream();

        public ErrorHandler()
        {
            assetBundlesErrorHandlingPolicy = new ErrorHandlingPolicy(this);
        }

        public void OnException(Exception e)
        {
            if (_isDisposed)
                return;

            Log.Trace("[EH] OnException: {0}", e);
            if (e == null)
                return;

            Log.WriteException(e);

            if (_unexpectedCloseException.Message == e.Message)
            {
                _lastError = e.Message;
                OnConnectionClosed();
            }
            else if (PingService.instance.connectionState == EConnectionState.Error)
            {
                _lastError = "Ping timed out!";
                OnConnectionClosed();
            }
        }

        public void OnConnectionClosed()
        {
            if (_isDisposed)
                return;

            Log.Trace("[EH] OnConnectionClosed");

            // A reason set earlier, such as the closed-stream message, is kept.
            if (_lastError.IsNullOrEmpty())
                _lastError = "Connection closed";

            CheckForSilentReconnectOrRestart();
        }

        public void OnApplicationResumed()
        {
            if (_isDisposed)
                return;

            Log.Trace("[EH] OnApplicationResumed");
            _whenApplicationResumed = Stopwatch.StartNew();
        }

        public void OnServerSendError(jsonrpc.v2.packet.JsonRpcResponce.JsonRpcResponceError error)
        {
            if (_isDisposed)
                return;

            Log.ErrorWitoutStack("[EH] OnServerSendError: {0}", error.message);
            _lastError = error.message;
            RestartGame();
        }

        /// <summary>
        /// Returns true only when a reconnector exists, reconnecting is allowed, the internet is
        /// reachable and ReconnectSocket succeeds; an exception is logged and counts as failure.
        /// </summary>
        private bool TrySilentReconnect()
        {
            try
            {
                if (socketReconnector == null)
                    return false;
                if (!socketReconnector.isAllowedForReconnect)
                    return false;

                if (!Platform.IsInternetReachable())
                    return false;

                return socketReconnector.ReconnectSocket();
            }
            catch (Exception e)
            {
                Log.WriteException(e);
            }

            return false;
        }

        private void CheckForSilentReconnectOrRestart()
        {
            if (_isDisposed)
                return;

            if (TrySilentReconnect())
                return;

            // Example: a failure 1.5 s after a resume restarts directly; at 3 s, or with no resume
            // since the last restart, it goes through ShowError, which also ends in RestartGame.
            if (_whenApplicationResumed != null)
            {
                if (_whenApplicationResumed.Elapsed.TotalSeconds < TIME_LIMIT_FOR_SILENT_RESTART)
                    RestartGame();
                else
                    ShowError(_lastError ?? "Something went wrong", RestartGame);
            }
            else
            {
                ShowError(_lastError ?? "Something went wrong", RestartGame);
            }
        }

        private void ShowError(string message, Action restartGame)
        {
            if (_isDisposed)
                return;

            Log.Trace("[EH] ShowError: {0}", message);
            restartGame();
            _lastError = null;
        }

        private void RestartGame()
        {
            if (_isDisposed)
                return;

            // Later calls return here, so Game.RestartGame runs at most once per handler instance.
            if (_isRestartPended)
                return;

            _isRestartPended = true;
            Log.ErrorWitoutStack("[EH] Restart Game. Reason: {0}", _lastError);
            _whenApplicationResumed = null;
            _lastError = null;

            Game.RestartGame();
        }

        public void RestartWithError(string error)
        {
            if (_isDisposed)
                return;

            // While a restart is pending, the new error is not recorded.
            if (_isRestartPended)
                return;

            _lastError = error;
            RestartGame();
        }

        public void OnPingTimedout()
        {
            if (_isDisposed)
                return;

            _lastError = "Ping timed out";
            CheckForSilentReconnectOrRestart();
        }

        public void Dispose()
        {
            _isDisposed = true;
        }
    }
}
