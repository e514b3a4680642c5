using System.Collections.Generic;

namespace Model
{
    public interface ITimerInfo
    {
        IEnumerable<IUserTimerInfo> timers { get; }
    }

    /// <summary>
    /// One user's turn timer from the server; isSpeedUp means the user seems idle.
    /// </summary>
    public interface IUserTimerInfo
    {
        long userId { get; }
        TimerState state { get; }
        bool isSpeedUp { get; }
        float remaining { get; }
        float totalDuration { get; }
    }

    public enum TimerState
    {
        Disabled,
        Units,
        Match3
    }
}
