using System;
using System.Linq;

namespace Tutorial.Base.Triggers
{
    /// <summary>
    /// Fires when all its triggers hold at the same evaluation.
    /// </summary>
    public class AllTriggers(params IGameEventTriger[] triggers) : IGameEventTriger
    {
        public bool IsFired(string eventName, object arg) => triggers.All(x => x.IsFired(eventName, arg));
    }
}

namespace Tutorial.Base
{
    /// <summary>
    /// Fires at each game event of one kind whose argument matches; never without an event.
    /// </summary>
    public class TutorialEventTrigger(string kind, Func<object, bool> match = null) : IGameEventTriger
    {
        public bool IsFired(string eventName, object arg) => eventName == kind && (match == null || match(arg));
    }

    /// <summary>
    /// Holds while the state holds, at any event and without one.
    /// </summary>
    public class TutorialStateTrigger(Func<bool> state) : IGameEventTriger
    {
        public bool IsFired(string eventName, object arg) => state();
    }
}
