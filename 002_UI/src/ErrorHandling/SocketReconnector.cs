using System;
using Model;
using Networking;

namespace ErrorHandling
{
    /// <summary>
    /// Reconnects the same transport to the same server after the delay, in seconds.
    /// </summary>
    public class SocketReconnector
    {
        private readonly JsonRpcWebSocketTransport _transport;
        private readonly Uri _serverUri;
        private readonly double _delay;

        public SocketReconnector(JsonRpcWebSocketTransport transport, Uri serverUri, double delay)
        {
            _transport = transport;
            _serverUri = serverUri;
            _delay = delay;
        }

        public bool isAllowedForReconnect { get; set; }

        /// <summary>
        /// True when a reconnect has started; false when none can be made.
        /// </summary>
        public bool ReconnectSocket()
        {
            throw new NotImplementedException("runtime");
        }
    }

    /// <summary>
    /// Keeps the client's errors in a file and reports them to the server, at most maxReports every periodSeconds.
    /// </summary>
    public class ErrorLogger : IDisposable
    {
        public static ErrorLogger CreateLogger(string version, ICommunicator communicator, string fileName, int maxReports, int periodSeconds)
        {
            throw new NotImplementedException("runtime");
        }

        public void Dispose()
        {
            throw new NotImplementedException("runtime");
        }
    }
}
