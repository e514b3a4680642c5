/*
 * Keeps a persisted, static registry of scheduled local notifications and forwards scheduling
 * calls to a platform-specific service. Initialize must run first: it sets the service, storage,
 * analytics and silent policy that every static method uses. Shedule hands a notification to the
 * service, adds it to the list and saves the list. The list is loaded from storage on first access
 * and saved again after each add, remove or clear. Each instance also serializes itself through
 * Store and Restore, with an optional user-data dictionary.
 */
namespace NorleTia.Notifications
{
    using NorleTia.Data;
    using NorleTia.Text;
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class LocalNotification : IInfo
    {
        private const string TAG = "LocalNotification";
        /// <summary>
        /// Shared by all instances and set only by Initialize. Until it runs, _service is null, so
        /// isAvailable is false and scheduling calls fail on a null reference.
        /// </summary>
        private static INotificationAnalytics _analytics;
        private static ILocalNotificationService _service;
        private static ILocalNotificationStorage _storage;
        private static ILocalNotificationSilentPolicy _silentPolicy;
        public string title;
        public string message;
        public string imageUrl;
        public DateTime when;
        /// <summary>
        /// Null means "let the silent policy decide from the fire time when scheduling". True or
        /// false overrides the policy.
        /// </summary>
        public bool? silent;
        public TimeSpan? period;
        public string tag;
        public DateTime? expirationTime;

        /// <summary>
        /// View over _userData. Its entries are persisted under the "UserData" key, and only when
        /// at least one exists.
        /// </summary>
        public readonly InfoStorage UserData;

        #region Keys
        private const string PeriodKey = "Period";
        private const string SilentKey = "Silent";
        private const string TagKey = "LocalizationKey";
        #endregion

        private Dictionary<string, string> _userData = new Dictionary<string, string>();

        public LocalNotification()
        {
            UserData = new InfoStorage(_userData);
        }

        public LocalNotification(int id, string message)
        {
            this.id = id;
            this.message = message;
            UserData = new InfoStorage(_userData);
        }

        /// <summary>
        /// Rejects a null service, storage or analytics with ArgumentNullException. A missing
        /// silentPolicy falls back to the 7:00–21:00 daytime default. A list already cached in
        /// _listAll is kept, because this method does not clear it.
        /// </summary>
        public static void Initialize(ILocalNotificationService service, ILocalNotificationStorage storage, INotificationAnalytics analytics, ILocalNotificationSilentPolicy silentPolicy = null)
        {
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            if (storage == null)
            {
                throw new ArgumentNullException("storage");
            }

            if (analytics == null)
            {
                throw new ArgumentNullException("analytics");
            }

            _service = service;
            _storage = storage;
            _analytics = analytics;
            _silentPolicy = silentPolicy;
            if (_silentPolicy == null)
            {
                _silentPolicy = new LocalNotificationSilentPolicyDefault();
            }
        }

        /// <summary>
        /// Chooses the service from Application.platform, then delegates to the other overload.
        /// Android, iOS and WebGL each get their own service. The editor and the desktop players
        /// share the EditorPlayer service. Any other platform throws before any static state is
        /// assigned.
        /// </summary>
        public static void Initialize(ILocalNotificationStorage storage, INotificationAnalytics analytics, ILocalNotificationSilentPolicy silentPolicy = null)
        {
            ILocalNotificationService service = null;
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    service = new Android.LocalNotificationService();
                    break;

                case RuntimePlatform.IPhonePlayer:
                    service = new iOS.LocalNotificationService();
                    break;

                case RuntimePlatform.WebGLPlayer:
                    service = new WebGL.LocalNotificationService();
                    break;

                default:
                    if (Application.isEditor || Application.platform == RuntimePlatform.OSXPlayer ||
                        Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer)
                    {
                        service = new EditorPlayer.LocalNotificationService();
                        break;
                    }

                    throw new InvalidOperationException("Platform not supported:" + Application.platform);
            }

            Initialize(service, storage, analytics, silentPolicy);
        }

        public static bool isAvailable
        {
            get { return _service != null; }
        }

        #region IInfo Members

        public int id
        {
            get;
            set;
        }

        public static int startReasonNotificationId
        {
            get
            {
                // -1 is the "no start reason" value. UpdateAnalytics turns any negative id into a
                // null reason id.
                return _service != null ? _service.startReasonNotificationId : -1;
            }
        }

        public void Store(IInfoStorage storage)
        {
            storage.SetNotDefaultValue("Id", id);
            storage.SetNotDefaultValue("Title", title);
            storage.SetNotDefaultValue("Message", message);
            storage.SetNotDefaultValue("Image", imageUrl);
            storage.SetNotDefaultValue("When", when);

            // Silent and period are written only when they have a value. Restore relies on
            // Contains to tell "not set" apart from a stored false or zero.
            if (silent.HasValue)
            {
                storage.SetNotDefaultValue(SilentKey, silent.Value);
            }

            if (period.HasValue)
            {
                storage.SetNotDefaultValue(PeriodKey, period.Value);
            }

            storage.SetNotDefaultValue(TagKey, tag);

            if (_userData.Count > 0)
            {
                _userData.Store("UserData", storage);
            }
        }

        /// <summary>
        /// Reverses Store. Silent and period are reset to null first, so a reused instance does not
        /// keep stale values when the keys are absent. A missing image becomes an empty string, not
        /// null.
        /// </summary>
        public void Restore(IInfoStorage storage)
        {
            id = storage.GetInt32("Id", 0);
            title = storage.GetString("Title");
            message = storage.GetString("Message");
            imageUrl = storage.GetString("Image", string.Empty);
            when = storage.GetDateTime("When");
            silent = null;
            if (storage.Contains(SilentKey))
            {
                silent = storage.GetBoolean(SilentKey);
            }

            period = null;
            if (storage.Contains(PeriodKey))
            {
                period = storage.GetTimeSpan(PeriodKey);
            }

            tag = storage.GetString(TagKey);
            _userData.Restore("UserData", storage);
        }

        #endregion

        /// <summary>
        /// Identity is the id alone, so the Contains call in Shedule matches any listed
        /// notification that has the same id.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is LocalNotification))
            {
                return false;
            }

            return id == ((LocalNotification)obj).id;
        }

        public override int GetHashCode()
        {
            return id;
        }

        /// <summary>
        /// Rescheduling with an existing id first unschedules the old entry, so the list holds at
        /// most one entry per id. The call then schedules with the service, appends to the list and
        /// persists it.
        /// </summary>
        public static void Shedule(LocalNotification notif)
        {
            if (Notifications.Contains(notif))
            {
                notif.Unschedule();
            }

            // An explicit flag wins; otherwise the policy decides. For example, with silent null
            // and when at 23:00, the default policy reports 23 as outside 7–21, so the
            // notification is silent.
            var silent = notif.silent ?? _silentPolicy.IsNotificationShouldBeSilent(notif.when);
            if (!notif.period.HasValue)
            {
                Log.Write(TAG, "Shedule: #{0} at {2} (after {3}): '{1}' image='{4}' silent: {5}",
                    notif.id, notif.message.UnProcess(), notif.when, notif.when - DateTime.Now, notif.imageUrl, silent);
            }
            else
            {
                Log.Write(TAG, "Shedule: #{0} at {2} (after {3} with period {4}): '{1}'  image='{5}' silent: {6}",
                    notif.id, notif.message.UnProcess(), notif.when, notif.when - DateTime.Now, notif.period.Value, notif.imageUrl, silent);
            }
            // The resolved flag is passed to the service, not notif.silent. Empty text is always
            // sent as the last argument.
            _service.Schedule(notif.id, notif.title, notif.message, notif.when, silent, notif.period, notif.expirationTime, notif.imageUrl, string.Empty);
            Notifications.Add(notif);
            SaveList();
        }

        public void Unschedule()
        {
            Unschedule(id);
        }

        /// <summary>
        /// Linear search of the cached list. Returns the first entry with the id, or null.
        /// </summary>
        public static LocalNotification FindScheduled(int id)
        {
            foreach (var notif in Notifications)
            {
                if (notif.id != id)
                {
                    continue;
                }

                return notif;
            }

            return null;
        }

        /// <summary>
        /// The service is asked to unschedule even when the id is not in the list. Only the first
        /// matching entry is removed.
        /// </summary>
        public static void Unschedule(int id)
        {
            Log.Write(TAG, "Unshedule: #{0}", id);
            _service.Unschedule(id);

            foreach (var notif in Notifications)
            {
                if (notif.id != id)
                {
                    continue;
                }

                // The break must follow Remove, because continuing to enumerate a List after
                // modifying it throws.
                Notifications.Remove(notif);
                SaveList();
                break;
            }
        }

        /// <summary>
        /// Reports every listed notification with its age relative to now, plus the id of the
        /// notification that started the app, if there is one.
        /// </summary>
        private static void UpdateAnalytics(INotificationAnalytics analytics, int startReasonNotificationId)
        {
            Log.Write(TAG, "UpdateAnalytics: start reason id - {0}", startReasonNotificationId);
            List<INotificationInfo> sheduledNotificationInfos = new List<INotificationInfo>();
            var currTime = DateTime.Now;
            foreach (var notif in GetSheduledNotifications())
            {
                // Positive for times already passed, negative for future ones. For example, with
                // when at 10:00 and now at 10:05, the value is 300.
                sheduledNotificationInfos.Add(new NotificationShowed
                {
                    id = notif.id,
                    tag = notif.tag,
                    message = notif.message,
                    title = notif.title,
                    secondsFromNotificationShowed = (int)(currTime - notif.when).TotalSeconds
                });
            }

            int? reasonId = startReasonNotificationId < 0 ? null : (int?)startReasonNotificationId;
            analytics.ReportNotificationsStatiscics(sheduledNotificationInfos, reasonId);
        }

        /// <summary>
        /// Analytics must be sent before UnscheduleAll, because that call clears the start reason
        /// and empties the list being reported.
        /// </summary>
        public static void UnsheduleAndSendAnalytics()
        {
            Log.Write(TAG, "UnsheduleAndSendAnalytics");
            UpdateAnalytics(_analytics, startReasonNotificationId);
            UnscheduleAll();
        }

        /// <summary>
        /// Each tracked id is unscheduled one by one, then the service's own UnscheduleAll runs.
        /// Finally the cached list is emptied and the empty list is persisted.
        /// </summary>
        public static void UnscheduleAll()
        {
            Log.Write(TAG, "UnscheduleAll");
            _service.ClearStartReason();
            foreach (var notif in Notifications)
            {
                _service.Unschedule(notif.id);
            }
            _service.UnscheduleAll();
            Notifications.Clear();
            SaveList();
        }

        /// <summary>
        /// Lazily yields the live cached list, not a copy.
        /// </summary>
        public static IEnumerable<LocalNotification> GetSheduledNotifications()
        {
            foreach (var notif in Notifications)
            {
                yield return notif;
            }
        }

        static List<LocalNotification> _listAll;

        /// <summary>
        /// Loaded from _storage on first access and then cached for the life of the process.
        /// _storage must already be set by Initialize.
        /// </summary>
        private static List<LocalNotification> Notifications
        {
            get
            {
                if (_listAll == null)
                {
                    _listAll = _storage.Restore();
                }

                return _listAll;
            }
        }

        /// <summary>
        /// Writes the whole cached list back after each change.
        /// </summary>
        private static void SaveList()
        {
            _storage.Store(Notifications);
        }

        /// <summary>
        /// Snapshot of one notification for analytics, built in UpdateAnalytics.
        /// </summary>
        private class NotificationShowed : INotificationInfo
        {
            #region INotificationInfo Members

            public int id
            {
                get;
                set;
            }

            public string tag
            {
                get;
                set;
            }

            public int secondsFromNotificationShowed
            {
                get;
                set;
            }

            public string message
            {
                get;
                set;
            }

            public string title
            {
                get;
                set;
            }            
            #endregion
        }
    }
}
