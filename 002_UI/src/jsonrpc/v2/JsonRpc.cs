using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using NorleTia;
using NorleTia.JSON;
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

        bool isConnected { get; }

        void PostMessage(string message);

        event Action<string> OnMessage;
        event Action<string> OnErrorWithText;
        event Action<Exception> OnErrorWithException;
    }

    /// <summary>
    /// JSON-RPC 2.0 over a transport: requests wait for their responses, incoming calls go to the notifications handler and
    /// errors to the error handler. Each outgoing message also carries "auth", when given, beside "method" and "params".
    /// </summary>
    public class JsonRpc : IJsonRpc, IDisposable
    {
        private readonly MiniJsonFormatter _formatter;
        private readonly IJsonRpcTransport _transport;
        private readonly IJsonRpcErrorHandler _errorHandler;
        private readonly INotificationsHandler _notificationsHandler;
        private readonly Dictionary<int, Action<JsonRpcResponce>> _pending = new Dictionary<int, Action<JsonRpcResponce>>();
        private int _lastId;

        public JsonRpc(MiniJsonFormatter formatter, IJsonRpcTransport transport, IJsonRpcErrorHandler errorHandler,
            INotificationsHandler notificationsHandler)
        {
            _formatter = formatter;
            _transport = transport;
            _errorHandler = errorHandler;
            _notificationsHandler = notificationsHandler;
            _transport.OnMessage += OnMessage;
            _transport.OnErrorWithText += _errorHandler.OnErrorWithText;
            _transport.OnErrorWithException += _errorHandler.OnException;
        }

        /// <summary>
        /// The caller's identity, asked for each message; null sends none.
        /// </summary>
        public Func<object> auth { get; set; }

        public bool isConnected
        {
            get { return _transport.isConnected; }
        }

        public void Notify(string method, object parameters)
        {
            Post(method, parameters, null);
        }

        /// <summary>
        /// Sends a request; onResponse gets its response, an error response included. Returns the request's id.
        /// </summary>
        public int Call(string method, object parameters, Action<JsonRpcResponce> onResponse)
        {
            var id = ++_lastId;
            _pending[id] = onResponse;
            Post(method, parameters, id);
            return id;
        }

        /// <summary>
        /// Stops waiting for the request's response.
        /// </summary>
        public void Forget(int id)
        {
            _pending.Remove(id);
        }

        public void Dispose()
        {
            _transport.OnMessage -= OnMessage;
            _transport.OnErrorWithText -= _errorHandler.OnErrorWithText;
            _transport.OnErrorWithException -= _errorHandler.OnException;
            _pending.Clear();
        }

        private void Post(string method, object parameters, int? id)
        {
            var message = new Dictionary<string, object> { { "jsonrpc", "2.0" }, { "method", method } };
            if (parameters != null)
            {
                // A PositionalParam value goes as positional params, [value].
                var type = parameters.GetType();
                message["params"] = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(PositionalParam<>)
                    ? new[] { type.GetProperty("value").GetValue(parameters) }
                    : parameters;
            }
            if (id.HasValue)
                message["id"] = id.Value;
            var identity = auth?.Invoke();
            if (identity != null)
                message["auth"] = identity;
            try
            {
                _transport.PostMessage(_formatter.Serialize(message));
            }
            catch (Exception e)
            {
                _errorHandler.OnException(e);
            }
        }

        private void OnMessage(string text)
        {
            JsonElement message;
            try
            {
                message = _formatter.Parse(text);
            }
            catch (JsonException e)
            {
                _errorHandler.OnException(e);
                return;
            }

            JsonElement method;
            if (message.ValueKind != JsonValueKind.Object ||
                !message.TryGetProperty("method", out method) && !message.TryGetProperty("result", out _) &&
                !message.TryGetProperty("error", out _))
            {
                _errorHandler.OnWrongMessage(new JsonObject(message));
                return;
            }

            try
            {
                if (method.ValueKind == JsonValueKind.String)
                {
                    JsonElement parameters;
                    message.TryGetProperty("params", out parameters);
                    _notificationsHandler.OnNotification(method.GetString(), new ObjectOrArray(parameters), this);
                    return;
                }

                OnResponse(message.Deserialize<JsonRpcResponce>(MiniJsonFormatter.options));
            }
            catch (Exception e)
            {
                _errorHandler.OnException(e);
            }
        }

        private void OnResponse(JsonRpcResponce responce)
        {
            Action<JsonRpcResponce> onResponse;
            if (responce.id.HasValue && _pending.Remove(responce.id.Value, out onResponse))
            {
                if (responce.error != null)
                    _errorHandler.OnRequestError(responce);
                onResponse(responce);
            }
            else if (responce.error != null && !responce.id.HasValue)
            {
                _errorHandler.OnErrorNotification(responce);
            }
            else
            {
                _errorHandler.OnResponderNotFound(responce);
            }
        }
    }

    /// <summary>
    /// JSON text to and from objects, lists and values, through System.Text.Json: names in camelCase, public fields
    /// included, enums by name (read in any case).
    /// </summary>
    public class MiniJsonFormatter
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions(JsonSerializerDefaults.Web)
        {
            IncludeFields = true,
            Converters = { new JsonStringEnumConverter() },
        };

        public string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, options);
        }

        public JsonElement Parse(string text)
        {
            return JsonSerializer.Deserialize<JsonElement>(text);
        }
    }

    /// <summary>
    /// JSON-RPC params or result: named (an object) or positional (an array). Empty when the message had none.
    /// </summary>
    public class ObjectOrArray
    {
        private readonly JsonElement _element;

        public ObjectOrArray(JsonElement element)
        {
            _element = element;
        }

        public JsonObject asObject
        {
            get { return new JsonObject(_element); }
        }

        public T To<T>()
        {
            return _element.Deserialize<T>(MiniJsonFormatter.options);
        }
    }
}

namespace jsonrpc.v2.packet
{
    public class JsonRpcResponce
    {
        public int? id;
        public JsonRpcResponceError error;

        public class JsonRpcResponceError
        {
            public int code;
            public string message;
        }
    }
}
