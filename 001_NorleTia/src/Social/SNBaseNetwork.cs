/*
 * Runs a social network's operations as commands, strictly one at a time. Public methods get
 * commands from the factory and pass them to AddCommand, which queues each one and starts the next
 * whenever nothing is running. The network learns its running command has finished through the
 * static CompleteEvent, then starts the next. OnLoadingStarted fires when the queue leaves idle;
 * OnLoadingFinished fires when the queue drains or when Reset drops pending work. Friend loading
 * goes through a controller that shares the same queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorleTia.Social {
    public abstract class SNBaseNetwork : ISocialNetwork {
        //Variables
        private readonly ISNBaseFactory mFactory;
        private readonly SNCommandPermissions mPerms;

        private SNBaseFriendsController mFriendsController;

        /// <summary>
        /// Commands waiting to run; together with the running command they make up
        /// isLoadingInProgress.
        /// </summary>
        private Queue<SNBaseCommand> mCommands;
        /// <summary>
        /// The running command, or null when idle; at most one command runs at a time.
        /// </summary>
        private SNBaseCommand mCurCommand;

        //Events
        public event Action OnStateChange;
        public event Action OnLoadingStarted;
        public event Action OnLoadingFinished;
        public event Action<IList<string>> OnFriendsInvited;

        //Properties
        public SNBaseFriendsController friendsController { get { return mFriendsController; } }

        public abstract bool isSessionValid { get; }
        public abstract bool isRealNetwork { get; }

        public abstract string accessToken { get; }
        public abstract string name { get; }

        protected abstract bool initialized { get; }

        //Constructors
        public SNBaseNetwork(ISNBaseFactory factory, SNCommandPermissions perms) {
            mFactory = factory;
            mPerms = perms;

            // The controller queues through this network's AddCommand, so its commands share the
            // same one-at-a-time queue.
            mFriendsController = new SNBaseFriendsController(mFactory, mPerms, AddCommand);

            mCommands = new Queue<SNBaseCommand>();

            // The handler hears every command's completion, so it ignores any command that is not
            // this network's current one.
            SNBaseCommand.CompleteEvent += OnCommandComplete;
        }

        //Methods
        public void Init(Action<bool> onInitComplete) {
            // If already initialized, success is reported at once and nothing is queued.
            if (initialized) {
                onInitComplete(true);
                return;
            }

            AddCommand(mFactory.GetInit(onInitComplete, mPerms.GetInitPermissions()));
        }

        public void Login(Action<string> onLoginComplete) {
            // With a valid session, the callback and OnStateChange run synchronously; otherwise
            // both run when the queued login completes.
            if (isSessionValid) {
                onLoginComplete(accessToken);
                OnStateChange.Fire();
            } else {
                string[] loginPerms = mPerms.GetLoginPermissions();

                AddCommand(mFactory.GetLogin(delegate (string token) {
                    onLoginComplete.Fire(token);
                    OnStateChange.Fire();
                }, loginPerms));
            }
        }

        public void Logout(Action onLogoutComplete) {
            AddCommand(mFactory.GetLogout(delegate {
                onLogoutComplete.Fire();
                OnStateChange.Fire();
            }));
        }

        public void DeleteSocialRequests() {
            AddCommand(mFactory.GetDeleteRequest());
        }

        public void SendReminder(RemainderData data) {
            AddCommand(mFactory.GetSendReminder(data));
        }

        [Obsolete("Use friendsController")]
        public void LoadAllFriends(Action onLoadFriendsComplete, int friendsToInviteLimit = 0) {
            mFriendsController.LoadAllFriends(onLoadFriendsComplete, friendsToInviteLimit);
        }

        public void LoadUserData(Action<SNUserData> onUserLoadComplete) {
            string[] loadUserDataPermissions = mPerms.GetUserInfoPermissions();

            // Null means no permissions are needed. Otherwise a permission check is queued first,
            // so user info is fetched only after it finishes.
            if (loadUserDataPermissions != null) {
                AddCommand(mFactory.GetPermissions(loadUserDataPermissions));
            }

            AddCommand(mFactory.GetUserInfo(onUserLoadComplete));
        }

        public void MakePost(SNPostData postData, Action<bool> onComplete) {
            string[] makePostPermissions = mPerms.GetMakePostPermissions();

            // The same pattern applies here: any permission step runs before the post.
            if (makePostPermissions != null) {
                AddCommand(mFactory.GetPermissions(makePostPermissions));
            }

            AddCommand(mFactory.GetMakePost(postData, onComplete));
        }

        [Obsolete("Use friendsController")]
        public void ShowInviteDialog(string[] excludeIDs, string title, string message) {
            SNInviteParams @params = new SNInviteParams();
            @params.excludeFriends = excludeIDs;
            @params.postingTitle = title;
            @params.postingMessage = message;

            AddCommand(mFactory.GetInvite(@params, OnFriendsInvitedCallback));
        }

        [Obsolete("Use friendsController")]
        public void InviteFriends(string[] friendsIds, string title, string message) {
            SNInviteParams @params = new SNInviteParams();
            @params.invitingFriends = friendsIds;
            @params.postingTitle = title;
            @params.postingMessage = message;

            AddCommand(mFactory.GetInvite(@params, OnFriendsInvitedCallback));
        }

        [Obsolete("Use friendsController")]
        public IEnumerable<SNInviteFriend> allInviteFriends { get { return mFriendsController.allInviteFriends; } }

        [Obsolete("Use friendsController")]
        public IEnumerable<string> allInstalledFriends {
            get {
                return mFriendsController.allInstalledFriends;
            }
        }

        public void GetFriendsData(Action<IList<SNFriendData>> onComplete) {
            AddCommand(mFactory.GetFriendsData(onComplete));
        }

        public bool isLoadingInProgress { get { return mCurCommand != null || mCommands.Count > 0; } }

        public bool IsInited() {
            return initialized;
        }

        /// <summary>
        /// Running and waiting commands are cleared without completing, so their callbacks never
        /// run; loading-finished fires if they were loading.
        /// </summary>
        public virtual void Reset() {
            // This is read before clearing, because ClearAllCommands empties what it checks.
            bool wasLoading = isLoadingInProgress;
            ClearAllCommands();
            mFriendsController.ResetFriends();
            if (wasLoading) {
                OnLoadingFinished.Fire();
            }
        }

        [Obsolete("Use friendsController")]
        public void ResetFriends() {
            mFriendsController.ResetFriends();
        }
        
        private void OnFriendsInvitedCallback(IList<string> invitedFriends) {
            OnFriendsInvited.Fire(invitedFriends);
        }

        private void ClearAllCommands() {
            if (mCurCommand != null) {
                // Clearing marks the command, so a later completion does nothing and fires no
                // CompleteEvent.
                mCurCommand.Clear();
                mCurCommand = null;
            }

            if (mCommands != null) {
                foreach (SNBaseCommand command in mCommands) {
                    command.Clear();
                }

                mCommands.Clear();
            }
        }

        protected void AddCommand(SNBaseCommand newCommand) {
            mCommands.Enqueue(newCommand);

            // OnLoadingStarted fires only on the move from idle, when the queue holds just this
            // command and nothing is running. It fires before the command starts, so even a
            // command that completes inside Run reports started before finished.
            if (mCommands.Count == 1 && mCurCommand == null) {
                OnLoadingStarted.Fire();
            }

            CheckCommandQueue();
        }

        private void CheckCommandQueue() {
            if (mCurCommand == null && mCommands.Count > 0) {
                // mCurCommand is set before Run, so a command that completes synchronously inside
                // Run still matches in OnCommandComplete. That handler then starts the next
                // command, so synchronous commands chain recursively.
                mCurCommand = mCommands.Dequeue();
                mCurCommand.Run();
            }
        }

        /// <summary>
        /// Only the completion of this network's current command frees the slot; other networks'
        /// commands are heard too, as the event is static.
        /// </summary>
        private void OnCommandComplete(SNBaseCommand completedCommand) {
            if (mCurCommand == null) {
                // A completion with nothing running means the queue was emptied, for example by
                // Reset called from the completion callback, since OnComplete runs before
                // CompleteEvent.
                Debug.LogWarning("[SNBaseNetwork] looks like Reset() called from the command callback");
                return;
            }

            if (completedCommand != mCurCommand) {
                return;
            }

            mCurCommand = null;

            // Loading counts as finished only when nothing is waiting at this point.
            if (mCommands.Count == 0) {
                OnLoadingFinished.Fire();
            }

            CheckCommandQueue();
        }
    }
}
