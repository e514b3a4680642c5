/*
 * Static helpers for platform facts: editor flag, OS, FPS, data path and thread id. It also gives
 * a reachability check that can be forced offline for a given number of seconds, and a
 * phone-versus-tablet guess based on screen size.
 */
namespace NorleTia
{
    using NorleTia.Statictics;
    using System;
    using System.Collections;
    using System.Threading;
    using UnityEngine;

    public static class Platform
    {
        private static bool? _isDevicePhone;

        private static Timer _internetNotReachableTime;

        public static bool isEditor
        {
            get { return Application.isEditor; }
        }

        public static float fps
        {
            get { return FPSInfo.median; }
        }

        public static NetworkReachability internetReachability
        {
            // While the flag timer is running and not yet up, this reports NotReachable whatever
            // Unity says. hasInternetConnection, IsInternetReachable and WaitForInternetConnection
            // all read this value.
            get { return _internetNotReachableTime != null && !_internetNotReachableTime.timeIsUp ? NetworkReachability.NotReachable : Application.internetReachability; }
        }

        /// <summary>
        /// A value assigned through the setter always wins. Otherwise the guess is recomputed on
        /// each read, and only iPhone and Android can count as phones.
        /// </summary>
        public static bool isDevicePhone
        {
            get
            {
                if (_isDevicePhone != null)
                {
                    return _isDevicePhone.Value;
                }

                switch (Application.platform)
                {
                    case RuntimePlatform.IPhonePlayer:
                    case RuntimePlatform.Android:
                        {
                            float ppi = Screen.dpi == 0 ? 160 : Screen.dpi; // Screen.dpi could be zero
                            float diagonalInInch = Mathf.Sqrt(Mathf.Pow(Screen.width, 2) + Mathf.Pow(Screen.height, 2)) / ppi;
                            // A diagonal of 6 inches or less counts as a phone. For example,
                            // 1080×1920 at 440 dpi gives about 2203 px, or 5.0 in, which is a
                            // phone. The same screen with dpi 0 uses 160 and gives about 13.8 in,
                            // which is not a phone.
                            return diagonalInInch <= 6;
                        }

                    default:
                        return false;
                }
            }

            set
            {
                _isDevicePhone = value;
            }
        }

        public static string os
        {
            get { return Application.platform.ToString(); }
        }

        public static string osVersion
        {
            get { return SystemInfo.operatingSystem; }
        }

        public static bool hasInternetConnection
        {
            get { return internetReachability != NetworkReachability.NotReachable; }
        }

        public static string persistentDataPath
        {
            get { return Application.persistentDataPath; }
        }

        public static int currentManagedThreadId
        {
            get { return Thread.CurrentThread.ManagedThreadId; }
        }

        /// <summary>
        /// Zero or negative seconds lift the forced offline state at once. A positive value starts
        /// a fresh countdown, reusing the timer when one exists.
        /// </summary>
        public static void FlagInternetNotReachable(float seconds)
        {
            if (seconds <= 0)
            {
                _internetNotReachableTime = null;
            }
            else
            {
                if (_internetNotReachableTime == null)
                {
                    _internetNotReachableTime = new Timer(seconds);
                }
                else
                {
                    _internetNotReachableTime.Reset(seconds);
                }

                _internetNotReachableTime.Start();
            }
        }

        /// <summary>
        /// Coroutine that checks once per frame and ends on the first frame with reachability.
        /// </summary>
        public static IEnumerator WaitForInternetConnection()
        {
            while (internetReachability == NetworkReachability.NotReachable)
            {
                yield return null;
            }
        }

        public static bool IsInternetReachable()
        {
            return internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Try to compose a path using persistentDataPath and provided filename.
        /// </summary>
        /// <returns>Path name of provided name in persistentDataPath folder. <c>null</c>, if
        /// persistentDataPath unknown.</returns>
        /// <param name="name">File name.</param>
        /// <exception cref="ArgumentNullException">If <c>null</c> or empty name is provided.</exception>
        public static string TryGetPathInPersistentDataPath(string name)
        {
            // An empty name is rejected with ArgumentNullException as well as a null one. A
            // missing persistentDataPath yields null instead of an exception.
            if (name.IsNullOrEmpty())
            {
                throw new ArgumentNullException("name");
            }

            string persistentDataPath = Platform.persistentDataPath;
            return persistentDataPath.IsNullOrEmpty() ? null : System.IO.Path.Combine(persistentDataPath, name);
        }
    }
}
