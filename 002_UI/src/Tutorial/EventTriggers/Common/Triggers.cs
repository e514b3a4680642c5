using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Windows.Match3;

namespace Tutorial.EventTriggers.Common
{
    /// <summary>
    /// Fires on any click after arming, also one the click blocker swallows.
    /// </summary>
    public class TriggerAnyClick() : TutorialEventTrigger(TutorialEvents.Click);

    public class TriggerWindowClosed(EWindowType type)
        : TutorialEventTrigger(TutorialEvents.WindowClosed, x => (EWindowType)x == type);

    /// <summary>
    /// Fires when that window opens.
    /// </summary>
    public class TriggerWindowOpened(EWindowType type)
        : TutorialEventTrigger(TutorialEvents.WindowOpened, x => (EWindowType)x == type);

    public class TriggerAnyWindowOpened() : TutorialEventTrigger(TutorialEvents.WindowOpened);

    /// <summary>
    /// Holds while that window is open, so it fires at once if it is already open when armed.
    /// </summary>
    public class TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType type)
        : TutorialStateTrigger(() => WinManager.instance.IsWindowOpened(type));
}
