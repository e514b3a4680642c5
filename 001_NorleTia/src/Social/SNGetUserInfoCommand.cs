/*
 * Base class for commands that fetch the user's profile: subclasses call SetUserData, then
 * complete, and the callback receives that data, or null if none was set.
 */
using System;

namespace NorleTia.Social {
    public abstract class SNGetUserInfoCommand : SNBaseCommand {
        #region VARIABLES

        private Action<SNUserData> mOnComplete;
        private SNUserData mUserData;

        #endregion

        #region INITIALIZATION

        public SNGetUserInfoCommand(Action<SNUserData> onComplete) {
            mOnComplete = onComplete;
        }

        #endregion

        #region METHODS

        protected override void OnClear() {
            mUserData = null;
            mOnComplete = null;
        }

        protected override void OnComplete() {
            mOnComplete.Invoke(mUserData);
        }

        protected void SetUserData(SNUserData userData) {
            mUserData = userData;
            // userData must be non-null here; its null strings are made empty before the callback
            // sees them.
            mUserData.SetNullStringsToEmpty();
        }

        #endregion
    }
}
