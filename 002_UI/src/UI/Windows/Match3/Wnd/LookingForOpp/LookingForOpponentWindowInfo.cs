using System;
using Components.StartBattle;
using Model;
using NorleTia.WinSystem;

namespace UI.Windows.Match3.Wnd.LookingForOpp
{
    /// <summary>
    /// Matchmaking: onOpponentFound runs once the request is accepted.
    /// </summary>
    public class LookingForOpponentWindowInfo : WindowInfo<LookingForOpponentWindow>
    {
        public LookingForOpponentWindowInfo(EFaction faction, IBattleRequest request, BattleRequestor requestor, Action onOpponentFound)
            : base((M3WindowType)EWindowType.LookingForOpponent)
        {
            this.request = request;
            this.requestor = requestor;
            this.onOpponentFound = onOpponentFound;
        }

        public IBattleRequest request { get; }
        public BattleRequestor requestor { get; }
        public Action onOpponentFound { get; }
    }

    /// <summary>
    /// Open while the request waits: it closes when the request is cancelled, and runs onOpponentFound when accepted.
    /// </summary>
    public class LookingForOpponentWindow : Window<LookingForOpponentWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "cancel", Cancel);
        }

        private void OnEnable()
        {
            info.request.RequestAccepted += Accepted;
            info.request.RequestCancelled += Close;
        }

        private void OnDisable()
        {
            info.request.RequestAccepted -= Accepted;
            info.request.RequestCancelled -= Close;
        }

        private void Accepted(IActiveBattleInfo battle)
        {
            info.onOpponentFound.Fire();
            Close();
        }

        /// <summary>
        /// Cancels through the requestor while it can cancel.
        /// </summary>
        public void Cancel()
        {
            if (info.requestor.canCancel)
            {
                info.requestor.StopBattleRequest();
                Close();
            }
        }
    }
}
