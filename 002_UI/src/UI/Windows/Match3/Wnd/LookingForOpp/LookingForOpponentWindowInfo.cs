using System;
using Components.StartBattle;
using Model;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.LookingForOpp
{
    /// <summary>
    /// Matchmaking: onOpponentFound runs once the request is accepted.
    /// </summary>
    public class LookingForOpponentWindowInfo : WindowInfo
    {
        public LookingForOpponentWindowInfo(EFaction faction, IBattleRequest request, BattleRequestor requestor, Action onOpponentFound)
            : base((M3WindowType)EWindowType.LookingForOpponent)
        {
            this.faction = faction;
            this.request = request;
            this.requestor = requestor;
            this.onOpponentFound = onOpponentFound;
        }

        public EFaction faction { get; }
        public IBattleRequest request { get; }
        public BattleRequestor requestor { get; }
        public Action onOpponentFound { get; }
    }
}
