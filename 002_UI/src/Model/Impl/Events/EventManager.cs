using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Model.Events;

namespace Model.Impl.Events
{
    /// <summary>
    /// Keeps the user's current events, each wrapped by the handler registered for its kind.
    /// </summary>
    public class EventManager : IEventManager
    {
        private readonly IGameModel _model;
        private readonly List<Event> _events = new List<Event>();

        public EventManager(IGameModel model)
        {
            _model = model;
        }

        public event Action OnEventsChanged;

        public T GetEvent<T>() where T : class
        {
            return _events.OfType<T>().FirstOrDefault();
        }

        public T GetEvent<T>(Func<T, bool> predicate) where T : class
        {
            return _events.OfType<T>().FirstOrDefault(predicate);
        }

        public IEnumerable<T> GetEvents<T>() where T : class
        {
            return _events.OfType<T>();
        }

        public IEnumerable<T> GetEvents<T>(Func<T, bool> predicate) where T : class
        {
            return _events.OfType<T>().Where(predicate);
        }

        public IEnumerator UpdateEvents()
        {
            throw new NotImplementedException("start-up");
        }
    }

    public static class EventHandlerRegistrator
    {
        /// <summary>
        /// Registers, for each kind of server event, the game event that wraps it.
        /// </summary>
        public static void RegisterHandlers(IGameModel model)
        {
            throw new NotImplementedException("start-up");
        }
    }
}
