/*
 * Base class for commands that gather invitable friends: subclasses call AddInvitableFriend for
 * each one, then complete, and the callback receives the list. The list is created on the first
 * add, so with no friends the callback receives null, which SNBaseFriends treats as emptying its
 * invite list.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public abstract class SNFriendsToInviteCommand : SNBaseCommand {
        #region VARIABLES

        private Action<IList<SNInviteFriend>> mOnComplete;
        private List<SNInviteFriend> mInvitableFriends;

        #endregion

        #region INITIALIZATION

        public SNFriendsToInviteCommand(Action<IList<SNInviteFriend>> onComplete) {
            mOnComplete = onComplete;
        }

        #endregion

        #region METHODS

        protected override void OnClear() {
            mOnComplete = null;
            mInvitableFriends = null;
        }

        protected override void OnComplete() {
            mOnComplete.Invoke(mInvitableFriends);
        }

        protected void AddInvitableFriend(SNInviteFriend friend) {
            if (mInvitableFriends == null) {
                mInvitableFriends = new List<SNInviteFriend>();
            }

            mInvitableFriends.Add(friend);
        }

        #endregion
    }
}
