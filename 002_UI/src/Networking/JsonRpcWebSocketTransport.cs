/*
 * Carries JSON-RPC text over a BestHTTP WebSocket. Connect opens the socket and sets up a
 * NetworkLog with per-method hints. While the application is playing, it also starts a coroutine
 * that drains received messages on Unity's frame loop. The socket callback queues incoming text
 * when that coroutine exists and otherwise processes it at once; each message goes to the sniffers
 * first and is logged and raised through OnMessage only if none claims it. Socket errors become
 * OnErrorWithText and OnErrorWithException, a close is reported to the error handler, and
 * Disconnect undoes all of this and may be called repeatedly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BestHTTP.WebSocket;
using ErrorHandling;
using JetBrains.Annotations;
using jsonrpc.v2;
using NorleTia;

namespace Networking
{
    public class JsonRpcWebSocketTransport : IJsonRpcTransport, IDisposable
    {
        private readonly ErrorHandling.IErrorHandler _errorHandler;
        /// <summary>
        /// Created only in Connect, so the parameterless constructor leaves it null until Connect
        /// runs.
        /// </summary>
        private NetworkLog _networkLog;
        [CanBeNull] private WebSocket _webSocket;
        /// <summary>
        /// Non-null while the receive coroutine should run; ReceivedMessagesProcessor restarts
        /// itself only while this is set.
        /// </summary>
        private UnityEngine.Coroutine _worker;
        private readonly Queue<string> _receivedMessages = new Queue<string>();
        private readonly List<IMessageSniffer> _sniffers = new List<IMessageSniffer>();

        public JsonRpcWebSocketTransport(Uri uri, ErrorHandling.IErrorHandler errorHandler)
        {
            _errorHandler = errorHandler;
            Connect(uri);
        }

        public JsonRpcWebSocketTransport(Uri uri) : this(uri, new JsonRpcErrorHandler.EmptyErrorHandler())
        {
        }

        /// <summary>
        /// Builds an unconnected transport; Connect must be called before PostMessage or
        /// traceCalls.
        /// </summary>
        public JsonRpcWebSocketTransport()
        {
            _errorHandler = new JsonRpcErrorHandler.EmptyErrorHandler();
        }

        #region IJsonRpcTransport

        public bool traceCalls
        {
            get { return _networkLog.enable; }
            set { _networkLog.enable = value; }
        }

        public void Dispose()
        {
            Disconnect();
        }

        public void PostMessage(string message)
        {
            // The request is logged before the connection checks, so a message that then fails
            // with InvalidOperationException still appears in the log.
            _networkLog.LogRequest(message);
            if (_webSocket == null)
                throw new InvalidOperationException("WebSocket is not connected!");

            if (_webSocket.IsOpen == false)
                throw new InvalidOperationException("Connection is not open.");

            _webSocket.Send(message);
        }

        public event Action<string> OnMessage;
        public event Action<string> OnErrorWithText;
        public event Action<Exception> OnErrorWithException;

        #endregion

        public bool isConnected
        {
            get { return _webSocket != null && _webSocket.IsOpen; }
        }

        /// <summary>
        /// Builds a substitute exception for an error event that came without one, from the HTTP
        /// response status and message if a response exists, else from the request state.
        /// </summary>
        private static Exception CreateErrorException(WebSocket webSocket)
        {
            string message;
            if (webSocket.InternalRequest.Response != null)
            {
                message = String.Format("Response statusCode: {0}, Message: {1}",
                    webSocket.InternalRequest.Response.StatusCode,
                    webSocket.InternalRequest.Response.Message);
            }
            else
            {
                message = String.Format("Request state: {0}", webSocket.InternalRequest.State);
            }
            return new Exception(message);
        }

        public void AddSniffer([NotNull] IMessageSniffer sniffer)
        {
            if (sniffer == null)
                throw new ArgumentNullException("sniffer");
            // Duplicates are rejected so a message is never offered twice to the same sniffer.
            if (_sniffers.Contains(sniffer))
                throw new ArgumentException("Already added.", "sniffer");
            _sniffers.Add(sniffer);
        }

        public void RemoveSniffer([NotNull] IMessageSniffer sniffer)
        {
            if (sniffer == null)
                throw new ArgumentNullException("sniffer");
            _sniffers.Remove(sniffer);
        }

        #region Connection control

        public void Connect(Uri uri)
        {
            // A transport connects once; Disconnect must run before connecting again.
            if (_webSocket != null)
                throw new InvalidOperationException("Already connected.");

            _webSocket = new WebSocket(uri);
            _networkLog = new NetworkLog
            {
                enable = true
            };
            _networkLog.SetupHints(
                // problem battle.log
                new LogHints.BattleActionBeginTurn(),
                new LogHints.ClientBattleDoAction(),

                // exceptions battle
                new LogHints.SystemExceptionCreate(),

                new LogHints.ClientServiceMatch3SolverTask(),
                new LogHints.ServiceMatch3SolverResult(),

                // problems locating
                new LogHints.BattleActionUserActivity(),
                new LogHints.ClientBattleBattleState(),

                // align server/client logs flow.
                new LogHints.ClientBattleTurnFinish(),
                new LogHints.ClientBattleTurnStart(),

                // tutorial
                new LogHints.UserTutorialStart()
                );

            _webSocket.OnMessage += OnTextMessage;
            _webSocket.OnError += OnError;
            _webSocket.OnErrorDesc += OnErrorDesc;
            _webSocket.OnClosed += OnClosed;

            _webSocket.Open();
            _networkLog.LogConnect(uri);

            // Outside play mode no coroutine is started, so received messages are processed
            // directly in the socket callback.
            if (UnityEngine.Application.isPlaying)
                _worker = CoroutineHelper.Start(ReceivedMessagesProcessor());
        }

        public void Disconnect()
        {
            if (_webSocket == null)
                return;

            // OnClosed is not unsubscribed here, so a close event from this socket can still reach
            // the error handler.
            _webSocket.OnMessage -= OnTextMessage;
            _webSocket.OnError -= OnError;
            _webSocket.OnErrorDesc -= OnErrorDesc;

            _webSocket.Close();
            _webSocket.Dispose();
            _webSocket = null;

            // Queued messages not yet processed are discarded, with a warning.
            if (_receivedMessages.Count != 0)
                Log.Warning("Not all messages processed!");
            
            _receivedMessages.Clear();
            
            if (_worker == null)
                return;

            // _worker is cleared before the coroutine is stopped, so the finally block in
            // ReceivedMessagesProcessor, if it runs, does not start a new one.
            var routine = _worker;
            _worker = null;
            CoroutineHelper.Stop(routine);
        }

        public void OnApplicationQuitting()
        {
            // disable debug
            BestHTTP.HTTPManager.Logger.Level = BestHTTP.Logger.Loglevels.None;
            Disconnect();
        }

        private void OnClosed(WebSocket webSocket, UInt16 code, string message)
        {
            Log.Warning("Socket closed: {0} {1}", code, message);
            _errorHandler.OnConnectionClosed();
        }

        #endregion

        #region incoming data feed

        private IEnumerator ReceivedMessagesProcessor()
        {
            // Waits one frame before the first pass.
            yield return null;
            try
            {
                var loop = MessageLoop();
                while (loop.MoveNext())
                {
                    yield return loop.Current;
                }

                yield return MessageLoop();
            }
            finally
            {
                // When the loop ends, including through an exception thrown by a message handler,
                // a new processor is started while _worker is still set, so one failing message
                // does not stop delivery of later ones.
                if (_worker != null)
                    _worker = CoroutineHelper.Start(ReceivedMessagesProcessor());
            }
        }

        private IEnumerator MessageLoop()
        {
            while (true)
            {
                // Messages stay queued while OnMessage has no subscriber, so none is dropped
                // before a listener attaches.
                if (_receivedMessages.Count == 0 || OnMessage == null)
                {
                    yield return null;
                    continue;
                }
                // Drains the whole queue within one frame before yielding again.
                while (_receivedMessages.Count != 0)
                {
                    var message = _receivedMessages.Dequeue();
                    ProcessReceivedMessage(message);
                }
            }
        }
        
        private void ProcessReceivedMessage(string message)
        {
            // Any stops at the first sniffer that returns true; such a message is neither logged
            // nor passed to OnMessage.
            if (ProcessSniffers(message))
                return;
            _networkLog.LogResponse(message);
            

            if (OnMessage != null)
            {
                OnMessage(message);
            }
        }

        #endregion
        private void OnErrorDesc(WebSocket webSocket, string reason)
        {
            OnErrorWithText.Fire(reason);
        }

        private void OnError(WebSocket webSocket, Exception exception)
        {
            // A null exception is replaced with one built from the socket's internal request.
            exception = exception ?? CreateErrorException(webSocket);
            OnErrorWithException.Fire(exception);
        }

        private void OnTextMessage(WebSocket webSocket, string message)
        {
            if (_worker != null)
                _receivedMessages.Enqueue(message);
            else
                ProcessReceivedMessage(message);
        }
        private bool ProcessSniffers(string message)
        {
            return _sniffers.Any(messageSniffer => messageSniffer.OnTransportReceiveMessage(this, message));
        }
    }
}
