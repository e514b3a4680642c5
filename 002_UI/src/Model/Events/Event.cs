using System;
using System.Collections;
using System.Collections.Generic;
using NorleTia;

namespace Model.Events
{
    /// <summary>
    /// An event as the server sends it; the times are UTC.
    /// </summary>
    public interface IEvent
    {
        int id { get; }
        IObject parameters { get; }
        DateTime startTime { get; }
        DateTime endTime { get; }
        bool isCompleted { get; }
    }

    public interface IEventManager
    {
        event Action OnEventsChanged;

        /// <summary>
        /// The first event of type T, or null.
        /// </summary>
        T GetEvent<T>() where T : class;

        T GetEvent<T>(Func<T, bool> predicate) where T : class;
        IEnumerable<T> GetEvents<T>() where T : class;
        IEnumerable<T> GetEvents<T>(Func<T, bool> predicate) where T : class;

        /// <summary>
        /// Loads the user's current events; the catalog must be loaded first.
        /// </summary>
        IEnumerator UpdateEvents();

        /// <summary>
        /// Server events of that kind are wrapped by create.
        /// </summary>
        void RegisterHandler(string kind, Func<IEvent, Event> create);
    }

    /// <summary>
    /// The base of the game's events: it reads its server event, and a newer version of it replaces the old one.
    /// </summary>
    public class Event
    {
        private IEvent _event;

        public Event(IEvent evt)
        {
            _event = evt;
        }

        public int id
        {
            get { return _event.id; }
        }

        public IObject parameters
        {
            get { return _event.parameters; }
        }

        /// <summary>
        /// The time until the event starts; zero or less once it has started.
        /// </summary>
        public TimeSpan startThrough
        {
            get { return _event.startTime - DateTime.UtcNow; }
        }

        /// <summary>
        /// The time until the event ends; zero or less once it has ended.
        /// </summary>
        public TimeSpan remaining
        {
            get { return _event.endTime - DateTime.UtcNow; }
        }

        public bool IsActive()
        {
            return startThrough <= TimeSpan.Zero && remaining > TimeSpan.Zero;
        }

        public bool IsCompleted()
        {
            return _event.isCompleted;
        }

        /// <summary>
        /// Swaps in a newer version of the server event, then runs OnUpdate.
        /// </summary>
        public void Update(IEvent evt)
        {
            _event = evt;
            OnUpdate();
        }

        protected virtual void OnUpdate()
        {
        }
    }
}
