namespace NorleTia.Notifications.Android
{
    using Firebase.Messaging;
    using UnityEngine;

    /// <summary>
    /// Only constructible on the Android player. The token arrives from the messaging service after permissions are
    /// asked, and each new token is reported once.
    /// </summary>
    internal class NotificationTokenProvider : INotificationTokenProvider
    {
        private string _token;

        public NotificationTokenProvider()
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                throw new System.InvalidOperationException("[NotificationTokenProvider] ctor");
            }

            FirebaseMessaging.TokenReceived += OnTokenReceived;
        }

        public string token
        {
            get { return _token; }
        }

        public void AskForPermissions()
        {
            FirebaseMessaging.RequestPermissionAsync();
        }

        private void OnTokenReceived(object sender, TokenReceivedEventArgs e)
        {
            if (e.Token.IsNullOrEmpty() || e.Token == _token)
            {
                return;
            }

            _token = e.Token;
            NotificationToken.OnTokenRefresh(_token);
        }
    }
}
