using System;
using System.Collections;
using M3.AI.API;
using Model.Events;
using Model.Profile;
using NorleTia.AssetsManager;
using Tutorial.Base;

namespace Model
{
    public interface IGameModel
    {
        ICatalog catalog { get; }
        IUserProfileController profileController { get; }
        IEventManager eventManager { get; }
        ICommunicator communicator { get; }
        IConfig configuration { get; }
        IViewController viewController { get; }
        IUserInfo userInfo { get; }
        IUserSettings userSettings { get; }
        TutorialSystem<IGameModel> tutorialSystem { get; }
        IBattleRequest activeBattleRequest { get; }
        IAssetBundleManager assetBundleManager { get; }

        event Action OnRestart;

        /// <summary>
        /// One request at a time: ClearBattleRequest must run before the next.
        /// </summary>
        IBattleRequest CreateBattleRequest();

        void ClearBattleRequest();

        void PendMatch3TaskForSolve(ITask task, IResultConsumer result);

        /// <summary>
        /// Whether a dropped connection may be restored without restarting the game.
        /// </summary>
        void SetAllowanceForSilentReconnect(bool silentReconnectIsAllowed);

        IEnumerator CreateNewUser();

        IEnumerator StartSession();
    }
}
