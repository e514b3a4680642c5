using Tutorial.Base.Conditions;
using UI.Lobby;
using UI.Windows.Match3;

namespace Tutorial.Conditions
{
    /// <summary>
    /// Met when no match-3 game window is open except the allowed types.
    /// </summary>
    public class ConflictsWithM3Windows : ITutorialCondition
    {
        private ConflictsWithM3Windows(EWindowType[] allowedWindows)
        {
            this.allowedWindows = allowedWindows;
        }

        public EWindowType[] allowedWindows { get; }

        public static ConflictsWithM3Windows AllWindowsExcept(params EWindowType[] allowedWindows)
        {
            return new ConflictsWithM3Windows(allowedWindows);
        }
    }

    /// <summary>
    /// Met when a lobby screen shows that tab.
    /// </summary>
    public class LobbyScreenTabCondition(LobbyScreen.CurrentScreenState tab) : ITutorialCondition
    {
        public LobbyScreen.CurrentScreenState tab { get; } = tab;
    }

    public class LobbyScreenExcludeTabCondition(LobbyScreen.CurrentScreenState tab) : ITutorialCondition
    {
        public LobbyScreen.CurrentScreenState tab { get; } = tab;
    }

    public class ThreeBattlesComplete : ITutorialCondition
    {
    }
}
