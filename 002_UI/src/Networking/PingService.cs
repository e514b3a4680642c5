/*
 * Tracks connection health by sending a timestamped JSON-RPC ping every second while the transport
 * is connected and timing the replies. Init attaches the service as a sniffer on one transport.
 * OnTransportReceiveMessage records when a reply came and the round trip computed from the echoed
 * send time. Update sends pings and compares the larger of the last round trip and the silence
 * since the last reply against the thresholds. SetState raises OnConnectionStateChanged only when
 * the state actually changes.
 */
using System;
using System.Globalization;
using NorleTia.JSON;
using UnityEngine;

namespace Networking
{
    public enum EConnectionState
    {
        Normal,
        Warning,
        Error,
    }

    /// <summary>
    /// Pings the server over the registered transport: slow replies give Warning, none give Error. A ping is the
    /// message "ping" with the time it was sent, which the server's "client.ping" hands back.
    /// </summary>
    public class PingService : SingletonBehaviour<PingService>, IMessageSniffer
    {
        private const float INTERVAL = 1f;
        /// <summary>
        /// Seconds of realtimeSinceStartup; a delay of exactly 3 is still Normal, above 3 is
        /// Warning, above 10 is Error.
        /// </summary>
        private const float WARNING_AFTER = 3f;
        private const float ERROR_AFTER = 10f;

        private JsonRpcWebSocketTransport _transport;
        private float _lastPingTime;
        private float _lastReplyTime;
        private float _latency;

        public EConnectionState connectionState { get; private set; }

        public event Action<EConnectionState> OnConnectionStateChanged;

        public void Init(JsonRpcWebSocketTransport transport)
        {
            _transport = transport;
            _transport.AddSniffer(this);
            // Starting the silence clock here keeps a freshly attached transport from reading as
            // Error before its first reply arrives.
            _lastReplyTime = Time.realtimeSinceStartup;
            _latency = 0;
        }

        public void Unregister(JsonRpcWebSocketTransport transport)
        {
            transport.RemoveSniffer(this);
            // Cleared only when it is the transport being pinged, so removing the sniffer from
            // another transport leaves pinging running.
            if (_transport == transport)
                _transport = null;
        }

        /// <summary>
        /// Back to the Normal state.
        /// </summary>
        public void Reset()
        {
            SetState(EConnectionState.Normal);
        }

        public bool OnTransportReceiveMessage(JsonRpcWebSocketTransport transport, string message)
        {
            // A substring test filters out other traffic before any JSON is parsed; true is
            // returned only for ping replies.
            if (!message.Contains("\"client.ping\""))
                return false;
            _lastReplyTime = Time.realtimeSinceStartup;
            // Both times come from realtimeSinceStartup, so a ping sent at 100.0 and answered at
            // 100.4 gives a latency of 0.4.
            _latency = _lastReplyTime - JsonObject.Parse(message).GetObject("params").GetFloat("time");
            return true;
        }

        private void Update()
        {
            if (_transport == null)
                return;

            var now = Time.realtimeSinceStartup;
            if (_transport.isConnected && now - _lastPingTime >= INTERVAL)
            {
                _lastPingTime = now;
                // InvariantCulture keeps a dot as the decimal separator, so the number stays valid
                // JSON in any locale.
                _transport.PostMessage(string.Format(CultureInfo.InvariantCulture,
                    "{{\"jsonrpc\":\"2.0\",\"method\":\"ping\",\"params\":{{\"time\":{0}}}}}", now));
            }

            // The maximum lets a silent server raise the state even after a fast last reply: last
            // reply at 50, now 54, latency 0.2 gives a delay of 4 and Warning.
            var delay = Math.Max(_latency, now - _lastReplyTime);
            SetState(delay > ERROR_AFTER ? EConnectionState.Error
                : delay > WARNING_AFTER ? EConnectionState.Warning : EConnectionState.Normal);
        }

        private void SetState(EConnectionState state)
        {
            if (connectionState == state)
                return;
            connectionState = state;
            OnConnectionStateChanged.Fire(state);
        }
    }
}
