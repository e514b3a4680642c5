/*
 * Base class for network initialization commands: on completion the callback receives
 * initedSuccessful, which each subclass defines. SNBaseNetwork.Init queues one of these unless the
 * network is already initialized.
 */
using System;

namespace NorleTia.Social {
    public abstract class SNInitCommand : SNBaseCommand {
        #region VARIABLES

        Action<bool> mOnComplete;

        #endregion

        #region PROPERTIES

        protected abstract bool initedSuccessful { get; }

        #endregion

        #region INITIALIZATION

        public SNInitCommand(Action<bool> onComplete) {
            mOnComplete = onComplete;
        }

        #endregion

        #region METHODS

        protected override void OnClear() {
            mOnComplete = null;
        }

        protected override void OnComplete() {
            mOnComplete(initedSuccessful);
        }

        #endregion
    }
}
