/*
 * Collects JSON-RPC failures as text in one growing buffer and forwards exceptions and server
 * error notifications to an IErrorHandler. After each new entry it writes the whole buffer as a
 * warning. The buffer persists until Clear, so hasErrors and ContainsErrorText see every entry
 * since then, and each warning repeats the earlier entries too. Setting dontLogErrors stops the
 * warnings but not the collecting.
 */
using System;
using System.Text;
using NorleTia;
using ErrorHandling;
using jsonrpc.v2;
using JetBrains.Annotations;
using jsonrpc.v2.packet;

namespace Networking
{
    public class JsonRpcErrorHandler : IJsonRpcErrorHandler
    {
        private readonly IErrorHandler _handler;
        private readonly StringBuilder _errors = new StringBuilder();

        public JsonRpcErrorHandler([NotNull] IErrorHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            _handler = handler;
        }

        /// <summary>
        /// Defaults to EmptyErrorHandler, so forwarded calls go nowhere.
        /// </summary>
        public JsonRpcErrorHandler()
            : this(new EmptyErrorHandler())
        {
        }

        public bool dontLogErrors { get; set; }

        #region IJsonRpcErrorHandler

        public void OnException(Exception exception)
        {
            // The wrapped handler is told of every exception, including a null one and ones
            // skipped below.
            _handler.OnException(exception);

            if (exception != null)
            {
                if (SkipErrorsWhileNoInternet(exception))
                    return;

                _errors.AppendLine(exception.Message);
                _errors.AppendLine(exception.StackTrace);
            }
            else
            {
                _errors.AppendLine("Null Exception");
            }
            ToLog();
        }

        /// <summary>
        /// Treats a DNS resolve failure as skippable only when the platform reports no internet
        /// connection; such an exception is neither recorded nor logged.
        /// </summary>
        private static bool SkipErrorsWhileNoInternet([NotNull] Exception exception)
        {
            var text = exception.Message;
            if (text.Contains("DNS resolve") && !Platform.hasInternetConnection)
                return true;

            return false;
        }

        public void OnErrorWithText(string text)
        {
            _errors.AppendLine(text);
            ToLog();
        }

        public void OnWrongMessage(IObject jsonObject)
        {
            // AppendFormat adds no line break, so the next entry starts on the same line; the same
            // holds for the three response handlers below.
            _errors.AppendFormat("Wrong message: {0}", jsonObject);
            ToLog();
        }

        public void OnErrorNotification(JsonRpcResponce responce)
        {
            var error = responce.error;
            // A response without an error object is ignored entirely, unlike the two handlers
            // below, which still log the existing buffer.
            if (error == null)
                return;

            // Only this handler passes server errors on to the wrapped IErrorHandler.
            _handler.OnServerSendError(error);

            _errors.AppendFormat("Error Notification: {0} {1}", error.code, error.message);
            ToLog();
        }

        public void OnRequestError(JsonRpcResponce responce)
        {
            var error = responce.error;
            if (error != null)
            {
                _errors.AppendFormat("Request Error: {0} {1}", error.code, error.message);
            }
            ToLog();
        }

        public void OnResponderNotFound(JsonRpcResponce responce)
        {
            var error = responce.error;
            if (error != null)
            {
                _errors.AppendFormat("Responder Not Found: {0} {1}", error.code, error.message);
            }
            ToLog();
        }

        #endregion

        public bool hasErrors
        {
            get { return _errors.Length > 0; }
        }

        public void Clear()
        {
            _errors.Remove(0, _errors.Length);
        }

        public bool ContainsErrorText(string errorText)
        {
            // Ordinal substring search over everything collected since the last Clear.
            return ToString().Contains(errorText);
        }

        public override string ToString()
        {
            return _errors.ToString();
        }

        private void ToLog()
        {
            if (dontLogErrors)
                return;

            Log.Warning(ToString());
        }

        public class EmptyErrorHandler : IErrorHandler
        {
            public void OnException(Exception e)
            {
            }

            public void OnConnectionClosed()
            {
            }

            public void OnApplicationResumed()
            {
            }

            public void OnServerSendError(JsonRpcResponce.JsonRpcResponceError error)
            {
            }
        }
    }
}
