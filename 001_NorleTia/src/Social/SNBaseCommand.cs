/*
 * Base class for queued social-network commands. Subclasses implement Run and finish by calling
 * CallComplete. CallComplete runs OnComplete, announces the command on the static CompleteEvent
 * that every command shares (unless the command is marked internal), and then clears it. A cleared
 * command never completes again.
 */
using System;

namespace NorleTia.Social {
    public abstract class SNBaseCommand {
        #region EVENTS

        public static event Action<SNBaseCommand> CompleteEvent;

        #endregion

        #region PROPERTIES

        protected bool isCleared { get { return mIsCleared; } }

        #endregion

        #region VARIABLES

        private bool mIsCleared;
        private bool mInternalCommand;

        #endregion

        #region METHODS

        public abstract void Run();

        public virtual void MarkAsInternal() { mInternalCommand = true; }

        public virtual void Clear() {
            if (mIsCleared) {
                return;
            }

            mIsCleared = true;
            OnClear();
        }

        protected abstract void OnClear();
        protected abstract void OnComplete();

        protected void CallComplete() {
            if (mIsCleared) {
                return;
            }

            OnComplete();

            if (!mInternalCommand) {
                ActionExtension.Fire(CompleteEvent, this);
            }

            Clear();
        }

        /// <summary>
        /// Leaves the command uncleared, so it can complete again later; each completion runs
        /// OnComplete and fires CompleteEvent.
        /// </summary>
        protected void CallCompleteWithoutClear() {
            if (mIsCleared) {
                return;
            }

            OnComplete();

            if (!mInternalCommand) {
                ActionExtension.Fire(CompleteEvent, this);
            }
        }

        #endregion
    }
}
