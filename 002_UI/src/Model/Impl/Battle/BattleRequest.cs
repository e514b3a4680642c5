using System;
using M3;

namespace Model.Impl.Battle
{
    /// <summary>
    /// One matchmaking request and, once accepted, the running battle it sends the user's actions for.
    /// </summary>
    public class BattleRequest : IBattleRequest
    {
        private readonly ICommunicator _communicator;
        private readonly ICatalog _catalog;
        private readonly IUserSettings _userSettings;

        public BattleRequest(ICommunicator communicator, ICatalog catalog, IUserSettings userSettings)
        {
            _communicator = communicator;
            _catalog = catalog;
            _userSettings = userSettings;
        }

        /// <summary>
        /// For a battle already running, e.g. after a reconnect.
        /// </summary>
        public BattleRequest(ICommunicator communicator, ICatalog catalog, IActiveBattleInfo info,
            IUserSettings userSettings) : this(communicator, catalog, userSettings)
        {
            activeBattleInfo = info;
        }

        public event Action<IActiveBattleInfo> RequestAccepted;
        public event Action RequestCancelled;

        public IActiveBattleInfo activeBattleInfo { get; set; }

        public void StartRequest()
        {
            throw new NotImplementedException("battle");
        }

        public void CancelRequest()
        {
            throw new NotImplementedException("battle");
        }

        public void Match3FinalMove(PointsPath pathRemainings)
        {
            throw new NotImplementedException("battle");
        }

        public void Match3PartialMove(PointsPath pathSteps)
        {
            throw new NotImplementedException("battle");
        }

        public void StartMatch3Timer()
        {
            throw new NotImplementedException("battle");
        }

        public void SendUserIsActive()
        {
            throw new NotImplementedException("battle");
        }

        public void Dispose()
        {
            throw new NotImplementedException("battle");
        }
    }
}
