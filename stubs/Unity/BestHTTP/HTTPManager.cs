// Stand-in for BestHTTP's manager, logger, request/response and exception helper (BestHTTP, BestHTTP.Logger, BestHTTP.Extensions).
using System;

namespace BestHTTP
{
    public static class HTTPManager
    {
        public static Logger.ILogger Logger { get; } = new Logger.DefaultLogger();

        // Nothing to prepare: the stand-in keeps no connection pool or cache.
        public static void Setup()
        {
        }
    }

    public enum HTTPRequestStates
    {
        Initial,
        Queued,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut,
    }

    // The upgrade request behind a WebSocket.
    public class HTTPRequest
    {
        public HTTPResponse Response { get; internal set; }

        public HTTPRequestStates State { get; internal set; }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; internal set; }

        public string Message { get; internal set; }
    }
}

namespace BestHTTP.Logger
{
    public enum Loglevels
    {
        All,
        Information,
        Warning,
        Error,
        Exception,
        None,
    }

    public interface ILogger
    {
        Loglevels Level { get; set; }
    }

    internal class DefaultLogger : ILogger
    {
        public Loglevels Level { get; set; } = Loglevels.Error;
    }
}

namespace BestHTTP.Extensions
{
    public static class ExceptionHelper
    {
        // The error a WebSocket reports when the server drops the stream.
        public static Exception ServerClosedTCPStream() => new Exception("TCP Stream closed unexpectedly by the remote server");
    }
}
