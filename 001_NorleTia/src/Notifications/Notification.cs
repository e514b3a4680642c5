/*
 * Keeps a static registry of named notifications, each with an optional schedule, an expiry and a
 * context dictionary. Update methods create an entry on demand through GetNotification.
 * ApplyScheduler lets an IScheduler rewrite the schedules. SetNotifications then sends one call
 * per scheduled time to an ISetNotification, after an optional filter. A global context is merged
 * under each notification's own context when sending, and per-notification keys win.
 */
namespace NorleTia.Notifications
{
    using NorleTia.Schedule;
    using System;
    using System.Collections.Generic;

    public sealed class Notification : IEventScheduleHolder
    {
        #region Properties
        public static INotificationFilter filter { get; set; }
        string name { get; set; }
        Dictionary<string, object> context { get; set; }
        DateTime? expiresOn { get; set; }
        public EventSchedule eventSchedule { get; set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Applies the static filter, when one is set, before sending. Notifications the filter
        /// drops are not passed on.
        /// </summary>
        public static void SetNotifications(ISetNotification setNotification)
        {
            IEnumerable<Notification> itr = _notifications.Values;
            if (filter != null)
            {
                itr = filter.Filter(itr);                
            }

            SetNotificationsCore(itr, setNotification);
        }

        /// <summary>
        /// Passes a copy of the entries as schedule holders. A scheduler such as EventTimeRemapper
        /// may replace each holder's eventSchedule.
        /// </summary>
        public static void ApplyScheduler(IScheduler scheduler)
        {
            var list = new List<Notification>(_notifications.Values);
            scheduler.Schedule(list.ConvertAll(x => (IEventScheduleHolder)x));
        }

        /// <summary>
        /// Removes all notifications and the global context.
        /// </summary>
        public static void Clear()
        {
            _notifications.Clear();
            _context.Clear();
        }

        public static void UpdateGlobalContext(string key, object value)
        {
            _context[key] = value;
        }

        public static void DeleteNotificationGlobalContextKey(string key)
        {
            _context.Remove(key);
        }

        public static void DeleteNotification(string name)
        {
            _notifications.Remove(name);
        }

        /// <summary>
        /// Like the other Update methods, this creates the entry when the name is unknown.
        /// </summary>
        public static void UpdateNotificationExpireTime(string name, DateTime expiresOn)
        {
            Notification n = GetNotification(name);
            n.expiresOn = expiresOn;
        }

        /// <summary>
        ///     Update current Notification schedule, set it to the single time.
        /// </summary>
        public static void UpdateNotificationTime(string name, DateTime when)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = new EventScheduleSingle
            {
                when = when
            };

        }

        public static void UpdateNotificationTime(string name, DateTime startTime, int eventsCount, TimeSpan period)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = new EventScheduleWithPeriod
            {
                startTime = startTime,
                eventsCount = eventsCount,
                period = period
            };
        }

        public static void UpdateNotificationTime(string name, params DateTime[] when)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = new EventScheduleWithList(when);
        }

        /// <summary>
        ///     Update current Notification schedule, set it to the single time.
        /// No automatic reschedule is allowed
        /// </summary>
        public static void UpdateNotificationExactTime(string name, DateTime when)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = new EventScheduleSingle
            {
                when = when
            };

            // Marks the schedule so that EventTimeRemapper skips its times.
            n.eventSchedule.canBeRescheduled = false;
        }

        public static void UpdateNotificationExactTime(string name, params DateTime[] when)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = new EventScheduleWithList(when);
            n.eventSchedule.canBeRescheduled = false;
        }

        /// <summary>
        /// Keeps the entry and its context but drops the schedule and expiry, so
        /// SetNotificationsCore skips it until a new time is set.
        /// </summary>
        public static void UnscheduleNotification(string name)
        {
            Notification n = GetNotification(name);
            n.eventSchedule = null;
            n.expiresOn = null;
        }

        /// <summary>
        ///     Set context value for Notification.
        /// </summary>
        public static void UpdateNotificationContext(string name, string key, object value)
        {
            Dictionary<string, object> context = new Dictionary<string, object>(1);
            context[key] = value;
            UpdateNotificationContext(name, context);
        }

        /// <summary>
        /// If the notification has no context yet, the given dictionary itself becomes its context,
        /// because MergeContext returns it as is.
        /// </summary>
        public static void UpdateNotificationContext(string name, Dictionary<string, object> context)
        {
            Notification n = GetNotification(name);
            n.context = MergeContext(n.context, context);
        }

        /// <summary>
        /// Never returns null: an unknown name creates and registers an empty entry.
        /// </summary>
        private static Notification GetNotification(string name)
        {
            Notification n;
            if (_notifications.TryGetValue(name, out n))
            {
                return n;
            }

            _notifications[name] = n = new Notification
            {
                name = name
            };
            return n;
        }
        
        /// <summary>
        /// Unlike the Update methods, this does nothing for an unknown name.
        /// </summary>
        public static void DeleteNotificationContextKey(string name, string key)
        {
            Notification n;
            if (!_notifications.TryGetValue(name, out n))
            {
                return;
            }

            if (n.context != null)
            {
                n.context.Remove(key);
            }
        }
        #endregion

        private static void SetNotificationsCore(IEnumerable<Notification> allNotifs, ISetNotification setNotification)
        {
            foreach (var n in allNotifs)
            {
                if (n.eventSchedule == null)
                {
                    continue;
                }

                // Global keys are overridden by the notification's own keys.
                var context = MergeContext(_context, n.context);
                foreach (var time in n.eventSchedule.schedule)
                {
                    // A time strictly after expiresOn is skipped, while a time equal to it is
                    // still sent.
                    if (n.expiresOn != null && n.expiresOn.Value < time)
                    {
                        continue;
                    }

                    setNotification.SetNotification(n.name, time, n.expiresOn, context);
                }
            }
        }

        /// <summary>
        /// Returns null when both inputs are null. When one is null, it returns the other input
        /// itself, not a copy. Otherwise it returns a new dictionary with fresh overriding old: for
        /// example, old {a:1, b:2} with fresh {b:3} gives {a:1, b:3}.
        /// </summary>
        private static Dictionary<string, object> MergeContext(Dictionary<string, object> old, Dictionary<string, object> fresh)
        {
            if (old == null && fresh == null)
            {
                return null;
            }

            if (old == null || fresh == null)
            {
                return old ?? fresh;
            }

            var res = new Dictionary<string, object>(old);
            foreach (var pair in fresh)
            {
                res[pair.Key] = pair.Value;
            }

            return res;
        }

        private static Dictionary<string, Notification> _notifications = new Dictionary<string, Notification>();

        private static Dictionary<string, object> _context = new Dictionary<string, object>();
    }
}
