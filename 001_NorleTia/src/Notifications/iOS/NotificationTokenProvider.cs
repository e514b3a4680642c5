/*
 * Provides the iOS push device token through Unity's NotificationServices. AskForPermissions
 * registers for alerts, badges and sounds, and records in PlayerPrefs that this happened. A
 * persistent listener object polls once per second, first until that flag is set and then until a
 * token appears. It then reports the token once through NotificationToken.OnTokenRefresh and
 * stops.
 */
namespace NorleTia.Notifications.iOS
{
    using System;
    using NorleTia;
    using UnityEngine;
    using UnityEngine.iOS;

    internal class NotificationTokenProvider : INotificationTokenProvider
    {
        private const string PERMISSION_ASKED = "NorleTia.Notifications.iOS.NotificationTokenProvider.PermissionAsked";

        private const string UNITY_OBJECT = "[CM.Instance]";

        private static NotificationTokenProviderListener _listener;

        /// <summary>
        /// Throws on any platform other than iPhone. The listener object is created only once per
        /// process.
        /// </summary>
        public NotificationTokenProvider()
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                throw new System.InvalidOperationException("[NotificationTokenProvider] ctor");
            }

            InitializeIfNeeded();
        }

        /// <summary>
        /// The device token as a hex string; null until permission was asked and the device has one.
        /// </summary>
        private static string GetToken()
        {
            if (!permissionAsked)
            {
                return null;
            }

            var token = NotificationServices.deviceToken;
            // The token bytes are formatted as uppercase hex without separators. For example, the
            // bytes 0x0A and 0xFF give "0AFF".
            return token == null ? null : BitConverter.ToString(token).Replace("-", string.Empty);
        }

        private static void Register()
        {
            NotificationServices.RegisterForNotifications(NotificationType.Alert | NotificationType.Badge | NotificationType.Sound);
            // The flag is set right after the registration request, so GetToken and the listener
            // start reading the token.
            permissionAsked = true;
        }

        /// <summary>
        /// Persisted in PlayerPrefs, so the flag survives restarts.
        /// </summary>
        private static bool permissionAsked
        {
            get
            {
                return PlayerPrefs.GetInt(PERMISSION_ASKED, 0) != 0;
            }
            set
            {
                PlayerPrefs.SetInt(PERMISSION_ASKED, value ? 1 : 0);
            }
        }

        private static void InitializeIfNeeded()
        {
            if (_listener != null)
            {
                return;
            }

            _listener = (new GameObject(UNITY_OBJECT)).DontDestroyOnLoad().AddComponent<NotificationTokenProviderListener>();
        }

        #region INotificationTokenProvider Members

        public string token
        {
            get { return GetToken(); }
        }

        public void AskForPermissions()
        {
            Register();
        }
        #endregion

        #region Private Classes

        private class NotificationTokenProviderListener : MonoBehaviour
        {
            private static readonly YieldInstruction Wait = new WaitForSeconds(1);

            System.Collections.IEnumerator Start()
            {
                // Waits here when permission was never asked. The flag is persisted, so after a
                // restart this loop is skipped if permission was asked earlier.
                while (!permissionAsked)
                {
                    yield return Wait;
                }

                // Polls every second until a non-empty token exists, reports it once and ends the
                // coroutine.
                while (true)
                {
                    yield return Wait;

                    var token = GetToken();
                    if (token.IsNullOrEmpty())
                    {
                        continue;
                    }

                    NotificationToken.OnTokenRefresh(token);
                    break;
                }
            }
        }
        #endregion

    }
}
