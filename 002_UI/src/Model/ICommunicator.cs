using System;
using System.Collections;
using jsonrpc.v2;

namespace Model
{
    /// <summary>
    /// The game's calls to the server.
    /// </summary>
    public interface ICommunicator
    {
        bool isConnected { get; }

        /// <summary>
        /// A notification: nothing waits for an answer.
        /// </summary>
        void Send(string method, object parameters);

        /// <summary>
        /// A routine that sends the method, then waits until the server calls responseMethod back and hands its params to
        /// onResult; on a timeout or error it calls onError, if given. It ends either way.
        /// </summary>
        IEnumerator SendMessage(string method, string responseMethod, object parameters, Action<ObjectOrArray> onResult,
            Action<string> onError, double timeoutSeconds);

        /// <summary>
        /// The handler hears every call and notification the server sends.
        /// </summary>
        void Subscribe(INotificationsHandler handler);

        void Unsubscribe(INotificationsHandler handler);
    }

    public static class CommunicatorExtensions
    {
        /// <summary>
        /// SendMessage answered by "client." + method, whose params onResult gets as a T; it waits 15 seconds.
        /// </summary>
        public static IEnumerator Load<T>(this ICommunicator communicator, string method, object parameters, Action<T> onResult)
        {
            return communicator.SendMessage(method, "client." + method, parameters, x => onResult(x.To<T>()), null, 15.0);
        }
    }
}
