/*
 * Keeps the user's events as game objects in step with the server. A full load clears the list and
 * applies the answer, and pushed client.user.events changes are applied on top. Each apply removes
 * the listed ids first. It then updates a known event in place by id, or creates one through the
 * factory registered for its kind. OnEventsChanged fires after every apply. Handlers must be
 * registered before events of their kind arrive, or those events are skipped with a warning.
 * Queries filter the list by type, so callers ask for wrapper classes or interfaces they
 * implement.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using jsonrpc.v2;
using Model.Events;
using Model.Impl.EventSystemEvents;
using NorleTia;
using NorleTia.JSON;

namespace Model.Impl.Events
{
    /// <summary>
    /// Keeps the user's current events, each wrapped by the handler registered for its kind. They are loaded by
    /// user.events.get, and client.user.events pushes changes; both carry {"events": [raw events], "removedIds": []}.
    /// A wrapper that cannot be made or updated (an unknown catalog id) is logged and left out or as it was.
    /// </summary>
    public class EventManager : IEventManager, INotificationsHandler
    {
        private readonly IGameModel _model;
        /// <summary>
        /// The list keeps arrival order, so GetEvent returns the earliest matching event.
        /// </summary>
        private readonly List<Event> _events = new List<Event>();
        /// <summary>
        /// Maps a server kind to the factory for its wrapper; registering a kind again replaces its
        /// factory.
        /// </summary>
        private readonly Dictionary<string, Func<IEvent, Event>> _handlers = new Dictionary<string, Func<IEvent, Event>>();

        public EventManager(IGameModel model)
        {
            _model = model;
            // Pushed changes are handled from construction on, even before UpdateEvents has run.
            _model.communicator.Subscribe(this);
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
            // The result is lazy and reads the live list. Enumerating it while Apply changes the
            // list throws, so callers should copy it if that can happen.
            return _events.OfType<T>();
        }

        public IEnumerable<T> GetEvents<T>(Func<T, bool> predicate) where T : class
        {
            return _events.OfType<T>().Where(predicate);
        }

        public IEnumerator UpdateEvents()
        {
            return _model.communicator.Load<Changes>("user.events.get", null, x =>
            {
                // Apply removes only the listed ids, so without this clear, events missing from a
                // full answer would stay in the list.
                _events.Clear();
                Apply(x);
            });
        }

        public void RegisterHandler(string kind, Func<IEvent, Event> create)
        {
            _handlers[kind] = create;
        }

        public void OnNotification(string method, ObjectOrArray parameters, IJsonRpc context)
        {
            if (method == "client.user.events")
                Apply(parameters.To<Changes>());
        }

        private void Apply(Changes changes)
        {
            // Removal runs before the loop. An id that is both removed and sent again is therefore
            // created anew rather than updated.
            _events.RemoveAll(x => changes.removedIds.Contains(x.id));
            foreach (var raw in changes.events)
            {
                try
                {
                    // Events are matched by id only; a changed kind still updates the existing
                    // wrapper.
                    var known = _events.Find(x => x.id == raw.id);
                    Func<IEvent, Event> create;
                    if (known != null)
                        known.Update(raw);
                    else if (_handlers.TryGetValue(raw.kind, out create))
                        _events.Add(create(raw));
                    else
                        Log.Warning("Unknown event kind: {0}", raw.kind);
                }
                catch (InvalidOperationException e)
                {
                    // Only InvalidOperationException is caught: that event is logged and the rest
                    // are still applied. Any other exception stops the apply before
                    // OnEventsChanged.
                    Log.WriteException(e);
                }
            }

            // Fires even when the changes were empty.
            OnEventsChanged.Fire();
        }

        private class Changes
        {
            public RawEvent[] events;
            public int[] removedIds;
        }
    }

    /// <summary>
    /// An event as the server sends it: {"id", "kind", "startTime", "endTime" (Unix seconds, UTC), "isCompleted",
    /// "parameters"}.
    /// </summary>
    public class RawEvent : IEvent
    {
        public int id { get; set; }
        public string kind { get; set; }
        public long startTime { get; set; }
        public long endTime { get; set; }
        public bool isCompleted { get; set; }
        /// <summary>
        /// Kept as a JsonElement, so each read of IEvent.parameters wraps it in a new JsonObject.
        /// </summary>
        public JsonElement parameters { get; set; }

        IObject IEvent.parameters
        {
            get { return new JsonObject(parameters); }
        }

        DateTime IEvent.startTime
        {
            // Unix seconds become a DateTime of kind Utc.
            get { return DateTimeOffset.FromUnixTimeSeconds(startTime).UtcDateTime; }
        }

        DateTime IEvent.endTime
        {
            get { return DateTimeOffset.FromUnixTimeSeconds(endTime).UtcDateTime; }
        }
    }

    public static class EventHandlerRegistrator
    {
        /// <summary>
        /// Registers, for each kind of server event, the game event that wraps it.
        /// </summary>
        public static void RegisterHandlers(IGameModel model)
        {
            // eventManager must already exist, and this should run before UpdateEvents so that no
            // kind is skipped.
            var events = model.eventManager;
            // Wrappers that read other model state capture the model here.
            events.RegisterHandler("chestHourly", x => new ChestHourly(x, model));
            events.RegisterHandler("chestContent", x => new ChestContentEvent(x, model));
            events.RegisterHandler("finishBattle", x => new FinishBattle(x, model));
            events.RegisterHandler("newArena", x => new NewArena(x));
            events.RegisterHandler("rateUs", x => new RateUsEvent(x));
            events.RegisterHandler("chestBattle", x => new ChestBattle(x));
        }
    }
}
