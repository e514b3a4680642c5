/*
 * Variant of the friends loader that receives its invite list in pages from one reusable command.
 * The completion callback fires after each page of invitable friends is merged, instead of from a
 * trailing command. allFriendsLoaded reports whether that command still has pages left.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public class SNBaseFriendsPaged : SNBaseFriends {
        private SNFriendsToInvitePagedCommand _getFriendsToInviteCommand;
        private Action _onComplete;

        public SNBaseFriendsPaged() : base() {

        }

        public bool allFriendsLoaded {
            get {
                return _getFriendsToInviteCommand == null || !_getFriendsToInviteCommand.HasNextPage();
            }
        }

        public override SNBaseCommand[] InstantiateRunCommands(ISNBaseFactory factory, Action onComplete, int limit = 0) {
            _onComplete = onComplete;

            if (_getFriendsToInviteCommand == null) {
                // The command is created once per instance, so repeated calls queue the same
                // command again while onComplete is replaced.
                _getFriendsToInviteCommand = factory.GetFriendsToInvitePaged(OnInviteFriendsLoaded);
            }

            var commands = new SNBaseCommand[2];
            commands[0] = factory.GetInstalledFriends(OnInstalledFriendsLoaded);
            commands[1] = _getFriendsToInviteCommand;

            return commands;
        }

        protected override void OnInviteFriendsLoaded(IEnumerable<SNInviteFriend> inviteFriends) {
            base.OnInviteFriendsLoaded(inviteFriends);
            // This fires after every delivered page, including a null result that empties the
            // list.
            _onComplete.Fire();
        }

        public void GetNextPage() {
            if (_getFriendsToInviteCommand == null) {
                throw new ArgumentNullException("Get friends to invite command is null. Call InstantiateRunCommands first.");
            }

            _getFriendsToInviteCommand.GetNextPage();
        }
    }
}
