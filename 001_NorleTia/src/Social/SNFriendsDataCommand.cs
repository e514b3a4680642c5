/*
 * Base class for commands that collect friend data: subclasses call Add for each friend and then
 * complete, and the callback receives the gathered list. The list is created up front, so a
 * command that adds nothing delivers an empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public abstract class SNFriendsDataCommand : SNBaseCommand {
        #region VARIABLES

        private Action<IList<SNFriendData>> _onComplete;
        private List<SNFriendData> _friends = new List<SNFriendData>();

        #endregion

        #region INITIALIZATION

        public SNFriendsDataCommand(Action<IList<SNFriendData>> onComplete) {
            _onComplete = onComplete;
        }

        #endregion

        #region METHODS

        protected override void OnClear() {
            _onComplete = null;
        }

        protected override void OnComplete() {
            _onComplete.Invoke(_friends);
        }

        protected void Add(SNFriendData friend) {
            if (_friends == null) {
                _friends = new List<SNFriendData>();
            }

            _friends.Add(friend);
        }

        #endregion
    }
}
