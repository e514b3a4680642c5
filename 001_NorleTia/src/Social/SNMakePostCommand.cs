/*
 * Base class for posting commands: a subclass reads postData, records the outcome with
 * SetIsPostedSuccessful and then completes. The callback receives that flag, which is false if it
 * was never set. Clearing nulls postData, so it is unavailable afterwards.
 */
using System;

namespace NorleTia.Social {
    public abstract class SNMakePostCommand : SNBaseCommand {
        //Variables
        private Action<bool> mOnComplete;
        private bool mPostedSuccessful;

        //Properties
        protected SNPostData postData { get; private set; }

        //Constructors
        public SNMakePostCommand(SNPostData postData, Action<bool> onComplete) {
            this.postData = postData;
            mOnComplete = onComplete;
        }

        //Methods
        protected override void OnComplete() {
            mOnComplete.Invoke(mPostedSuccessful);
        }

        protected override void OnClear() {
            mOnComplete = null;
            postData = null;
        }

        protected void SetIsPostedSuccessful(bool value) {
            mPostedSuccessful = value;
        }
    }
}
