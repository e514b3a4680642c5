using Tutorial.Base;
using UI.Windows.Match3;

namespace Tutorial.EventTriggers.Common
{
    /// <summary>
    /// Fires on any click after arming, also one the click blocker swallows.
    /// </summary>
    public class TriggerAnyClick : IGameEventTriger
    {
    }

    public class TriggerWindowClosed(EWindowType type) : IGameEventTriger
    {
        public EWindowType type { get; } = type;
    }

    /// <summary>
    /// Fires when that window opens; among other triggers it holds while the window is open.
    /// </summary>
    public class TriggerWindowOpened(EWindowType type) : IGameEventTriger
    {
        public EWindowType type { get; } = type;
    }

    public class TriggerAnyWindowOpened : IGameEventTriger
    {
    }

    /// <summary>
    /// Fires at once if that window is already open when armed, else when it opens.
    /// </summary>
    public class TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType type) : IGameEventTriger
    {
        public EWindowType type { get; } = type;
    }
}
