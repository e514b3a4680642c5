using System;
using NorleTia;
using jsonrpc.v2.packet;

namespace jsonrpc.v2
{
    /// <summary>
    /// The endpoint that received a notification.
    /// </summary>
    public interface IJsonRpc
    {
    }

    /// <summary>
    /// Told of every incoming request or notification; parameters is never null.
    /// </summary>
    public interface INotificationsHandler
    {
        void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context);
    }

    public interface IJsonRpcErrorHandler
    {
        void OnException(Exception e);

        void OnErrorWithText(string text);

        /// <summary>
        /// A message that is no request, notification or response.
        /// </summary>
        void OnWrongMessage(IObject jsonObject);

        /// <summary>
        /// An error the server sent on its own, answering no request.
        /// </summary>
        void OnErrorNotification(JsonRpcResponce responce);

        void OnRequestError(JsonRpcResponce responce);

        /// <summary>
        /// A response whose id matches no pending request.
        /// </summary>
        void OnResponderNotFound(JsonRpcResponce responce);
    }

    /// <summary>
    /// A text channel: PostMessage sends, OnMessage receives.
    /// </summary>
    public interface IJsonRpcTransport : IDisposable
    {
        bool traceCalls { get; set; }

        void PostMessage(string message);

        event Action<string> OnMessage;
        event Action<string> OnErrorWithText;
        event Action<Exception> OnErrorWithException;
    }

    /// <summary>
    /// JSON-RPC 2.0 over a transport: requests wait for their responses, incoming calls go to the notifications handler and
    /// errors to the error handler.
    /// </summary>
    public class JsonRpc : IJsonRpc, IDisposable
    {
        public JsonRpc(MiniJsonFormatter formatter, IJsonRpcTransport transport, IJsonRpcErrorHandler errorHandler,
            INotificationsHandler notificationsHandler)
        {
            throw new NotImplementedException("runtime");
        }

        public void Dispose()
        {
            throw new NotImplementedException("runtime");
        }
    }

    /// <summary>
    /// JSON text to and from objects, lists and values.
    /// </summary>
    public class MiniJsonFormatter
    {
    }

    /// <summary>
    /// JSON-RPC params or result: named (an object) or positional (an array).
    /// </summary>
    public class ObjectOrArray
    {
    }
}

namespace jsonrpc.v2.packet
{
    public class JsonRpcResponce
    {
        public JsonRpcResponceError error;

        public class JsonRpcResponceError
        {
            public int code;
            public string message;
        }
    }
}
