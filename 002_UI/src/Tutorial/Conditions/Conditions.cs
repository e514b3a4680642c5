using System.Linq;
using NorleTia.WinSystem;
using Tutorial.Base.Conditions;
using Tutorial.EventTriggers.Lobby;
using UI.Lobby;
using UI.Windows.Match3;

namespace Tutorial.Conditions
{
    /// <summary>
    /// Met when no match-3 game window is open except the allowed types.
    /// </summary>
    public class ConflictsWithM3Windows(EWindowType[] allowedWindows) : ITutorialCondition
    {
        public static ConflictsWithM3Windows AllWindowsExcept(params EWindowType[] allowedWindows) => new(allowedWindows);

        public bool IsMet() =>
            WinManager.instance.windows.All(x => allowedWindows.Contains((EWindowType)x.info.windowType.value));
    }

    /// <summary>
    /// Met when a lobby screen shows that tab.
    /// </summary>
    public class LobbyScreenTabCondition(LobbyScreen.CurrentScreenState tab) : ITutorialCondition
    {
        public bool IsMet() => LobbyTab.Is(tab);
    }

    public class LobbyScreenExcludeTabCondition(LobbyScreen.CurrentScreenState tab) : ITutorialCondition
    {
        public bool IsMet() => LobbyTab.Is(null) && !LobbyTab.Is(tab);
    }

    public class ThreeBattlesComplete : ITutorialCondition
    {
        public bool IsMet() => Main.Game.GetModel().profileController.profile.battles >= 3;
    }
}
