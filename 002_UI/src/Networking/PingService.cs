using System;

namespace Networking
{
    public enum EConnectionState
    {
        Normal,
        Warning,
        Error,
    }

    /// <summary>
    /// Pings the server over the registered transport: slow replies give Warning, none give Error.
    /// </summary>
    public class PingService : SingletonBehaviour<PingService>
    {
        public EConnectionState connectionState { get; private set; }

        public event Action<EConnectionState> OnConnectionStateChanged;

        public void Init(JsonRpcWebSocketTransport transport)
        {
            throw new NotImplementedException("runtime");
        }

        public void Unregister(JsonRpcWebSocketTransport transport)
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Back to the Normal state.
        /// </summary>
        public void Reset()
        {
            throw new NotImplementedException("runtime");
        }
    }
}
