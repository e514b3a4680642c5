using System;
using System.Linq;
using NorleTia;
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
        private INetworkLogHintBuilder[] _hints = new INetworkLogHintBuilder[0];

        public bool enable { get; set; }

        public void SetupHints(params INetworkLogHintBuilder[] hints)
        {
            _hints = hints;
        }

        public void LogConnect(Uri uri)
        {
            if (enable)
                Log.Trace("[NET] connect {0}", uri);
        }

        public void LogRequest(string message)
        {
            Write("->", message);
        }

        public void LogResponse(string message)
        {
            Write("<-", message);
        }

        private void Write(string direction, string message)
        {
            if (enable)
                Log.Trace("[NET] {0} {1}{2}", direction, message, Hint(message));
        }

        private string Hint(string message)
        {
            try
            {
                var json = JsonObject.Parse(message);
                var method = json.GetString("method", null);
                var hint = _hints.FirstOrDefault(x => x.method == method);
                return hint == null ? "" : " // " + hint.BuildHint(json.GetObject("params"));
            }
            catch (Exception e)
            {
                return " // no hint: " + e.Message;
            }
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
