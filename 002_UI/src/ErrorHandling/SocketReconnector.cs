/*
 * SocketReconnector disconnects a web-socket transport and reconnects it to the same URI after a
 * real-time delay, with a pending flag so only one attempt waits at a time. ErrorLogger collects
 * error and exception logs into a JSON file in persistent data. A per-frame coroutine sends those
 * messages to the server one at a time, oldest first, under a sliding-window limit. The file is
 * rewritten on every change, so unsent messages are reloaded by the next logger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Model;
using Networking;
using NorleTia;
using UnityEngine;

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
        /// <summary>
        /// Set from ReconnectSocket until the delayed Connect runs, so further calls made in that
        /// span start nothing.
        /// </summary>
        private bool _pending;

        public SocketReconnector(JsonRpcWebSocketTransport transport, Uri serverUri, double delay)
        {
            _transport = transport;
            _serverUri = serverUri;
            _delay = delay;
        }

        public bool isAllowedForReconnect { get; set; }

        /// <summary>
        /// Starts a reconnect unless one waits already, as it does when the old connection's close comes in; either way
        /// one is under way, so the answer is true.
        /// </summary>
        public bool ReconnectSocket()
        {
            if (!_pending)
            {
                _pending = true;
                _transport.Disconnect();
                CoroutineHelper.Start(Reconnect());
            }
            return true;
        }

        private IEnumerator Reconnect()
        {
            // The wait uses real time, so a changed Time.timeScale does not stretch or shrink it.
            yield return new WaitForSecondsRealtime((float)_delay);
            // This is cleared before Connect, so a ReconnectSocket call made from then on starts a
            // fresh attempt.
            _pending = false;
            _transport.Connect(_serverUri);
        }
    }

    /// <summary>
    /// Keeps the client's errors in a file and reports them to the server, at most maxReports every periodSeconds.
    /// </summary>
    public class ErrorLogger : IDisposable
    {
        private readonly string _version;
        private readonly ICommunicator _communicator;
        private readonly string _path;
        private readonly int _maxReports;
        private readonly int _periodSeconds;
        private readonly List<string> _errors;
        /// <summary>
        /// Holds the times of recent sends, oldest first; its count is the number of reports made
        /// within the last period.
        /// </summary>
        private readonly Queue<float> _reportTimes = new Queue<float>();
        private readonly Coroutine _worker;

        private ErrorLogger(string version, ICommunicator communicator, string fileName, int maxReports, int periodSeconds)
        {
            _version = version;
            _communicator = communicator;
            _path = Platform.TryGetPathInPersistentDataPath(fileName);
            _maxReports = maxReports;
            _periodSeconds = periodSeconds;
            // Messages left unsent by an earlier run are read back from the file.
            _errors = File.Exists(_path) ? JsonSerializer.Deserialize<List<string>>(File.ReadAllText(_path)) : new List<string>();
            Application.logMessageReceived += OnLog;
            _worker = CoroutineHelper.Start(Report());
        }

        public static ErrorLogger CreateLogger(string version, ICommunicator communicator, string fileName, int maxReports, int periodSeconds)
        {
            return new ErrorLogger(version, communicator, fileName, maxReports, periodSeconds);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            CoroutineHelper.Stop(_worker);
        }

        private void OnLog(string condition, string stackTrace, LogType type)
        {
            // Only errors and exceptions are kept; warnings, asserts and plain logs are skipped.
            if (type != LogType.Error && type != LogType.Exception)
                return;
            _errors.Add(_version + " " + condition + "\n" + stackTrace);
            Save();
        }

        private IEnumerator Report()
        {
            while (true)
            {
                var now = Time.realtimeSinceStartup;
                // Drops send times that are a full period old. For example, with maxReports 3,
                // periodSeconds 10 and sends at 0, 1 and 2 seconds, the next send waits until
                // second 10.
                while (_reportTimes.Count > 0 && now - _reportTimes.Peek() >= _periodSeconds)
                    _reportTimes.Dequeue();
                // At most one message is sent per frame, and only while connected; otherwise it
                // stays queued.
                if (_errors.Count > 0 && _reportTimes.Count < _maxReports && _communicator.isConnected)
                {
                    _reportTimes.Enqueue(now);
                    var message = _errors[0];
                    _errors.RemoveAt(0);
                    // The file is saved before sending, so it never lists a message already passed
                    // to Send.
                    Save();
                    _communicator.Send("system.exception.create", new { message });
                }
                yield return null;
            }
        }

        private void Save()
        {
            File.WriteAllText(_path, JsonSerializer.Serialize(_errors));
        }
    }
}
