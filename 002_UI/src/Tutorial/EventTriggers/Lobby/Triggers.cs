using Tutorial.Base;
using UI.Lobby;

namespace Tutorial.EventTriggers.Lobby
{
    /// <summary>
    /// Holds while a lobby screen shows that tab.
    /// </summary>
    public class WhenLobbyScreenInState(LobbyScreen.CurrentScreenState state)
        : TutorialStateTrigger(() => LobbyTab.Is(state));

    /// <summary>
    /// Holds while the lobby is on another tab.
    /// </summary>
    public class WhenLobbyScreenNotInState(LobbyScreen.CurrentScreenState state)
        : TutorialStateTrigger(() => LobbyTab.Is(null) && !LobbyTab.Is(state));

    /// <summary>
    /// The tab of the lobby screen that last raised TutorialEvents.LobbyTab, while that screen exists.
    /// </summary>
    public static class LobbyTab
    {
        /// <summary>
        /// With no tab, whether a lobby screen exists.
        /// </summary>
        public static bool Is(LobbyScreen.CurrentScreenState? tab)
        {
            var screen = TutorialEvents.Last(TutorialEvents.LobbyTab) as LobbyScreen;
            return screen != null && (tab == null || screen.currentScreenState == tab);
        }
    }
}
