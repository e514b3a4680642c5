// Stand-in for BestHTTP's manager, logger, request/response and exception helper (BestHTTP, BestHTTP.Logger, BestHTTP.Extensions).
using System;

namespace BestHTTP
{
    public static class HTTPManager
    {
        public static Logger.DefaultLogger Logger { get; } = new Logger.DefaultLogger();

        // Nothing to prepare: the stand-in keeps no connection pool or cache.
        public static void Setup()
        {
        }
    }

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Error,
    }

    // The upgrade request behind a WebSocket; its response is not kept.
    public class HTTPRequest
    {
        public HTTPResponse Response { get; }

        public HTTPRequestStates State { get; internal set; }
    }

    public class HTTPResponse
    {
        public int StatusCode { get; }

        public string Message { get; }
    }
}

namespace BestHTTP.Logger
{
    public enum Loglevels
    {
        Error,
        None,
    }

    public class DefaultLogger
    {
        public Loglevels Level { get; set; }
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
