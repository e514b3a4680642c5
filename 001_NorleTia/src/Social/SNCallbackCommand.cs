/*
 * Commands that do no work of their own: Run completes at once and invokes the stored callback
 * synchronously. The generic form passes the value given at construction. When queued behind other
 * commands, they deliver a callback once all earlier commands have finished.
 */
using System;

namespace NorleTia.Social {
    public class SNCallbackCommand : SNBaseCommand {
        #region VARIABLES

        private Action mOnComplete;

        #endregion

        #region INITIALIZATION

        public SNCallbackCommand(Action onComplete) {
            mOnComplete = onComplete;
        }

        #endregion

        #region METHODS

        public override void Run() {
            CallComplete();
        }

        protected override void OnClear() {
            // The callback is dropped on clear; CallComplete skips cleared commands, so it is not
            // invoked after this.
            mOnComplete = null;
        }

        protected override void OnComplete() {
            mOnComplete.Invoke();
        }

        #endregion
    }


    public class SNCallbackCommand<T> : SNBaseCommand {
        #region VARIABLES

        private T mResult;
        private Action<T> mOnComplete;

        #endregion

        #region INITIALIZATION

        public SNCallbackCommand(Action<T> onComplete, T result) {
            mOnComplete = onComplete;
            // The result is fixed at construction, not computed when the command runs.
            mResult = result;
        }

        #endregion

        #region METHODS

        public override void Run() {
            CallComplete();
        }

        protected override void OnClear() {
            mOnComplete = null;
        }

        protected override void OnComplete() {
            mOnComplete.Invoke(mResult);
        }

        #endregion
    }
}
