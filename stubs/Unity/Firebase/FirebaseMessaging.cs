// Stand-in for the push messaging service (Firebase.Messaging): a permission request registers the device, and the
// token it is given is raised on the frame loop, as the service raises it on the main thread.
namespace Firebase.Messaging
{
    using System;
    using System.Threading.Tasks;
    using UnityEngine;

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public static class FirebaseMessaging
    {
        private static string _token;

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static Task RequestPermissionAsync()
        {
            _token ??= Guid.NewGuid().ToString("N");
            string token = _token;
            Engine.Post(() => TokenReceived?.Invoke(null, new TokenReceivedEventArgs(token)));
            return Task.CompletedTask;
        }
    }
}
