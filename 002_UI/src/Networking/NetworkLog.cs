using System;
using NorleTia.JSON;

namespace Networking
{
    /// <summary>
    /// A short summary of a message's params, for the method it names.
    /// </summary>
    public interface INetworkLogHintBuilder
    {
        string method { get; }

        string BuildHint(JsonObject data);
    }

    /// <summary>
    /// While enabled, logs the JSON-RPC text going out and coming in, with the hint of the message's method appended.
    /// </summary>
    public class NetworkLog
    {
        public bool enable { get; set; }

        public void SetupHints(params INetworkLogHintBuilder[] hints)
        {
            throw new NotImplementedException("runtime");
        }

        public void LogConnect(Uri uri)
        {
            throw new NotImplementedException("runtime");
        }

        public void LogRequest(string message)
        {
            throw new NotImplementedException("runtime");
        }

        public void LogResponse(string message)
        {
            throw new NotImplementedException("runtime");
        }
    }

    /// <summary>
    /// Sees each incoming message first; returning true takes it, so it is neither logged nor handed on.
    /// </summary>
    public interface IMessageSniffer
    {
        bool OnTransportReceiveMessage(JsonRpcWebSocketTransport transport, string message);
    }
}
