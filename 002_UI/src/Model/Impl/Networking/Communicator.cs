using System;
using System.Collections;
using jsonrpc.v2;
using Networking;

namespace Model.Impl.Networking
{
    /// <summary>
    /// ICommunicator over JSON-RPC: notifications, requests awaiting a response or a call back from the server.
    /// </summary>
    public class Communicator : ICommunicator, IDisposable
    {
        private readonly JsonRpc _rpc;
        private readonly JsonRpcNotificationsHandler _notifications;
        private readonly IGameModel _model;

        public Communicator(JsonRpc rpc, JsonRpcNotificationsHandler notifications, IGameModel model)
        {
            _rpc = rpc;
            _notifications = notifications;
            _model = model;
        }

        public bool isConnected
        {
            get { throw new NotImplementedException("runtime"); }
        }

        /// <summary>
        /// The same state as UserInfo.Info.
        /// </summary>
        public IUserInfo userInfo
        {
            get { throw new NotImplementedException("runtime"); }
        }

        public void Send(string method, object parameters)
        {
            throw new NotImplementedException("runtime");
        }

        public IEnumerator SendMessage(string method, string responseMethod, object parameters, Action<ObjectOrArray> onResult,
            Action<string> onError, double timeoutSeconds)
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// A routine that sends a request and ends with its response or the timeout.
        /// </summary>
        public IEnumerator SendMessage(string method, object parameters, double timeoutSeconds)
        {
            throw new NotImplementedException("runtime");
        }

        public void Dispose()
        {
            throw new NotImplementedException("runtime");
        }
    }
}
