/*
 * Sends and awaits JSON-RPC messages and passes incoming notifications to subscribed handlers. A
 * request is answered in one of two ways: by a later notification matched by its method name
 * through the list of pending Reply objects, or by a direct response to a call. Both go through
 * Wait, which sends once the connection is open, polls every frame and stops on the answer, on
 * Dispose or on the timeout. A timeout is logged and reported through onError when one is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using jsonrpc.v2;
using jsonrpc.v2.packet;
using Networking;
using NorleTia;
using UnityEngine;

namespace Model.Impl.Networking
{
    /// <summary>
    /// ICommunicator over JSON-RPC: notifications, requests awaiting a response or a call back from the server. Every
    /// message carries the user's id and token, once the user exists, as "auth": {"userId", "token"}. A routine sends
    /// once the connection is open, counting the wait in its timeout.
    /// </summary>
    public class Communicator : ICommunicator, IDisposable, INotificationsHandler
    {
        private readonly JsonRpc _rpc;
        private readonly JsonRpcNotificationsHandler _notifications;
        private readonly IGameModel _model;
        /// <summary>
        /// Requests waiting for a notification; OnNotification fills them and SendMessage removes
        /// its own.
        /// </summary>
        private readonly List<Reply> _replies = new List<Reply>();
        private bool _disposed;

        public Communicator(JsonRpc rpc, JsonRpcNotificationsHandler notifications, IGameModel model)
        {
            _rpc = rpc;
            _notifications = notifications;
            _model = model;
            // The delegate is evaluated for each message, so auth starts being sent once the user
            // exists; before that it is null.
            _rpc.auth = () => userInfo.isUserCreated ? new { userInfo.userId, userInfo.token } : null;
            _notifications.Subscribe(this);
        }

        public bool isConnected
        {
            get { return _rpc.isConnected; }
        }

        /// <summary>
        /// The same state as UserInfo.Info.
        /// </summary>
        public IUserInfo userInfo
        {
            get { return _model.userInfo; }
        }

        public void Send(string method, object parameters)
        {
            _rpc.Notify(method, parameters);
        }

        public IEnumerator SendMessage(string method, string responseMethod, object parameters, Action<ObjectOrArray> onResult,
            Action<string> onError, double timeoutSeconds)
        {
            var reply = new Reply { method = responseMethod };
            // The Reply is registered before Wait sends, so an answer that comes right after
            // sending still finds it.
            _replies.Add(reply);
            yield return Wait(() => Send(method, parameters), () => reply.parameters != null, timeoutSeconds);
            // Removed whether answered or timed out, so a late notification no longer changes it.
            _replies.Remove(reply);
            if (reply.parameters != null)
                onResult.Fire(reply.parameters);
            else
                Failed(method, onError);
        }

        /// <summary>
        /// A routine that sends a request and ends with its response or the timeout.
        /// </summary>
        public IEnumerator SendMessage(string method, object parameters, double timeoutSeconds)
        {
            JsonRpcResponce response = null;
            var id = 0;
            // id is set only when Call runs inside Wait; if the connection never opened it stays
            // 0, and Forget(0) is what gets called.
            yield return Wait(() => id = _rpc.Call(method, parameters, x => response = x), () => response != null, timeoutSeconds);
            if (response == null)
            {
                _rpc.Forget(id);
                Failed(method, null);
            }
        }

        public void Subscribe(INotificationsHandler handler)
        {
            _notifications.Subscribe(handler);
        }

        public void Unsubscribe(INotificationsHandler handler)
        {
            _notifications.Unsubscribe(handler);
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            foreach (var reply in _replies)
            {
                // Every unanswered Reply with this method gets the same parameters, and one that
                // already has parameters keeps its first answer.
                if (reply.method == method && reply.parameters == null)
                    reply.parameters = parameters;
            }
        }

        /// <summary>
        /// Waiting routines end at once, unanswered.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
        }

        private IEnumerator Wait(Action send, Func<bool> done, double timeoutSeconds)
        {
            // Real time, so a change of Time.timeScale does not stretch the timeout. The wait for
            // the connection counts: with a timeout of 10 s started at 100 s and a connection at
            // 105 s, 5 s remain for the answer.
            var end = Time.realtimeSinceStartup + timeoutSeconds;
            var sent = false;
            while (!done() && !_disposed && Time.realtimeSinceStartup < end)
            {
                if (!sent && isConnected)
                {
                    send();
                    sent = true;
                }
                // One check per frame; done() is tested before the first send, so an answer
                // already present ends the loop without sending.
                yield return null;
            }
        }

        private void Failed(string method, Action<string> onError)
        {
            // Names the request method, e.g. "user.bank.get: no answer", not the response method.
            var error = method + ": no answer";
            Log.Warning(error);
            onError.Fire(error);
        }

        private class Reply
        {
            public string method;
            public ObjectOrArray parameters;
        }
    }
}
