/*
 * Base class for commands that gather installed-friend IDs: subclasses call AddFriendID for each
 * one, then complete, and the callback receives the list. The list is created on the first ID, so
 * with none the callback receives null, which SNBaseFriends treats as clearing its installed IDs.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public abstract class SNInstalledFriendsCommand : SNBaseCommand {
        #region VARIABLES

        private Action<IList<string>> mOnComplete;
        private List<string> mInstalledFriends;

        #endregion

        #region INITIALIZATION

        public SNInstalledFriendsCommand(Action<IList<string>> onComplete) {
            mOnComplete = onComplete;
        }

        #endregion

        #region METHODS

        protected override void OnClear() {
            mOnComplete = null;
            mInstalledFriends = null;
        }

        protected override void OnComplete() {
            mOnComplete.Invoke(mInstalledFriends);
        }

        protected void AddFriendID(string id) {
            if (mInstalledFriends == null) {
                mInstalledFriends = new List<string>();
            }

            mInstalledFriends.Add(id);
        }

        #endregion
    }
}
