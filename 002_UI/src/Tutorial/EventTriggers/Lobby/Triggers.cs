using Tutorial.Base;
using UI.Lobby;

namespace Tutorial.EventTriggers.Lobby
{
    /// <summary>
    /// Holds while a lobby screen shows that tab.
    /// </summary>
    public class WhenLobbyScreenInState(LobbyScreen.CurrentScreenState state) : IGameEventTriger
    {
        public LobbyScreen.CurrentScreenState state { get; } = state;
    }

    /// <summary>
    /// Holds while the lobby is on another tab.
    /// </summary>
    public class WhenLobbyScreenNotInState(LobbyScreen.CurrentScreenState state) : IGameEventTriger
    {
        public LobbyScreen.CurrentScreenState state { get; } = state;
    }
}
