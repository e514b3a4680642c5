/*
 * Routes incoming JSON-RPC notifications by method name to at most one registered callback, then
 * passes each notification to every subscribed INotificationsHandler in subscription order.
 * Callbacks last until Off or OffAll, and subscribers last until Unsubscribe or UnsubscribeAll.
 * The two lists are independent, so a notification with no callback still reaches the subscribers.
 */
using System;
using System.Collections.Generic;
using NorleTia;
using JetBrains.Annotations;
using jsonrpc.v2;

namespace Networking
{
    public class JsonRpcNotificationsHandler : INotificationsHandler
    {
        /// <summary>
        /// One callback per method, all stored in the two-argument form so dispatch has a single
        /// shape.
        /// </summary>
        private readonly Dictionary<string, Action<ObjectOrArray, IJsonRpc>> _handlers =
            new Dictionary<string, Action<ObjectOrArray, IJsonRpc>>();

        private readonly List<INotificationsHandler> _notificationSubscriptions = new List<INotificationsHandler>();

        #region INotificationsHandler

        public void OnNotification([NotNull] string method, [NotNull] ObjectOrArray parameters,
            [NotNull] IJsonRpc context)
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");
            if (context == null)
                throw new ArgumentNullException("context");
            if (String.IsNullOrEmpty(method))
                throw new ArgumentException("Value cannot be null or empty.", "method");

            Action<ObjectOrArray, IJsonRpc> handler;
            // A method with no registered callback is not an error; it goes on to the subscribers
            // only.
            if (_handlers.TryGetValue(method, out handler))
                handler.Invoke(parameters, context);

            _notificationSubscriptions.ForEach(x => { x.OnNotification(method, parameters, context); });
        }

        #endregion

        public void On([NotNull] string method, [NotNull] Action<ObjectOrArray> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            if (String.IsNullOrEmpty(method))
                throw new ArgumentException("Value cannot be null or empty.", "method");

            // Wraps the one-argument callback so the JSON-RPC context is dropped.
            Action<ObjectOrArray, IJsonRpc> action = (args, rpc) => { handler(args); };
            // Dictionary.Add throws ArgumentException if the method already has a callback, so
            // call Off first to replace it.
            _handlers.Add(method, action);
        }

        public void On([NotNull] string method, [NotNull] Action<ObjectOrArray, IJsonRpc> handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            if (String.IsNullOrEmpty(method))
                throw new ArgumentException("Value cannot be null or empty.", "method");

            _handlers.Add(method, handler);
        }

        public void Off([NotNull] string method)
        {
            if (String.IsNullOrEmpty(method))
                throw new ArgumentException("Value cannot be null or empty.", "method");

            // Removing a method that has no callback does nothing.
            _handlers.Remove(method);
        }

        public void OffAll()
        {
            _handlers.Clear();
        }

        public void Subscribe([NotNull] INotificationsHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            // The same handler can be added more than once and then receives each notification
            // that many times; Unsubscribe removes one occurrence per call.
            _notificationSubscriptions.Add(handler);
        }

        public void Unsubscribe([NotNull] INotificationsHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            _notificationSubscriptions.Remove(handler);
        }

        public void UnsubscribeAll()
        {
            _notificationSubscriptions.Clear();
        }
    }
}
