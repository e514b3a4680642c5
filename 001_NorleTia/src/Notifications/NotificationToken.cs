/*
 * Static facade over the push token provider. The provider is chosen once from the platform when
 * the class is first used. Android and iOS get a provider; on other platforms it stays null, so
 * isAvailable is false, token is null and AskForPermissions does nothing. Providers report new
 * tokens through OnTokenRefresh, which forwards them to tokenRefresh subscribers.
 */
namespace NorleTia.Notifications
{
    using System;

    public static class NotificationToken
    {
        public static event Action<string> tokenRefresh;
        private static INotificationTokenProvider _provider = getProvider();
        public static bool isAvailable
        {
            get
            {
                return _provider != null;
            }
        }

        public static string token
        {
            get
            {
                return _provider == null ? null : _provider.token;
            }
        }

        public static void AskForPermissions()
        {
            if (_provider == null)
            {
                return;
            }

            _provider.AskForPermissions();
        }        

        /// <summary>
        /// Called by the platform providers, for example the iOS listener once a token appears.
        /// </summary>
        internal static void OnTokenRefresh(string token)
        {
            Log.Trace("NotificationToken.OnTokenRefresh: {0}", token);
            tokenRefresh.Fire(token);
        }

        private static INotificationTokenProvider getProvider()
        {
            switch (UnityEngine.Application.platform)
            {
                case UnityEngine.RuntimePlatform.Android:
                    _provider = new Android.NotificationTokenProvider();
                    break;
                case UnityEngine.RuntimePlatform.IPhonePlayer:
                    _provider = new iOS.NotificationTokenProvider();
                    break;
                default:
                    Log.Trace("NotificationToken: Failed to initialize (unsupported platform).");
                    break;
            }

            return _provider;
        }
    }
}
