/*
 * Front end for loading and inviting friends. It builds commands through the factory and hands
 * each one to the addCommand delegate in the order they should run. It holds a full loader, a
 * paged loader or neither. The list properties prefer the full loader, fall back to the paged one,
 * and otherwise return a new empty list.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public class SNBaseFriendsController {
        //Variables
        private SNBaseFriends _friends;
        private SNBaseFriendsPaged _friendsPaged;

        private ISNBaseFactory _factory;
        private SNCommandPermissions _perms;
        private Action<SNBaseCommand> _addCommand;

        //Events
        public event Action<IList<string>> OnFriendsInvited;

        //Properties
        public IEnumerable<SNInviteFriend> allInviteFriends { 
            get {
                return _friends != null ? _friends.allInviteFriends : (_friendsPaged != null
                    ? _friendsPaged.allInviteFriends
                    : new List<SNInviteFriend>());
            }
        }

        public IEnumerable<string> allInstalledFriends {
            get {
                return _friends != null ? _friends.allInstalledFriends : 
                    (_friendsPaged != null ? _friendsPaged.allInstalledFriends : new List<string>());
            }
        }

        public bool allFriendsLoaded {
            get {
                // True when there is a full loader or nothing has been loaded. With only a paged
                // loader, it becomes true once that loader's invite command has no next page.
                return _friends != null || _friendsPaged == null || _friendsPaged.allFriendsLoaded;
            }
        }

        //Constructors
        public SNBaseFriendsController(ISNBaseFactory factory, SNCommandPermissions perms, Action<SNBaseCommand> addCommand) {
            _factory = factory;
            _perms = perms;
            _addCommand = addCommand;
        }

        //Public methods
        public void LoadAllFriends(Action onLoadFriendsComplete, int friendsToInviteLimit = 0) {
            // A new loader is created on each call, so lists from a previous load are not merged
            // in. An existing paged loader is kept, but the properties hide it while this one
            // exists.
            _friends = new SNBaseFriends();
            string[] friendsPermissions = _perms.GetFriendsPermissions();

            // A permissions step is queued only when the permissions object names some. It goes
            // ahead of the load commands, so they run after it finishes.
            if (friendsPermissions != null) {
                _addCommand(_factory.GetPermissions(friendsPermissions));
            }

            SNBaseCommand[] commands = _friends.InstantiateRunCommands(_factory, onLoadFriendsComplete,
                friendsToInviteLimit);

            foreach (SNBaseCommand command in commands) {
                _addCommand(command);
            }
        }

        public void LoadFriendsPaged(Action onLoadFriendsComplete) {
            _friendsPaged = new SNBaseFriendsPaged();
            
            string[] friendsPermissions = _perms.GetFriendsPermissions();

            if (friendsPermissions != null) {
                _addCommand(_factory.GetPermissions(friendsPermissions));
            }

            // The limit is passed as 0, and the paged loader ignores it anyway.
            SNBaseCommand[] commands = _friendsPaged.InstantiateRunCommands(_factory, onLoadFriendsComplete, 0);

            foreach (SNBaseCommand command in commands) {
                _addCommand(command);
            }
        }

        public void LoadNextFriendsPage() {
            // LoadFriendsPaged must have run first; otherwise this field is null.
            _friendsPaged.GetNextPage();
        }

        public void ResetFriends() {
            if (_friends != null) {
                _friends.Reset();
            }

            if (_friendsPaged != null) {
                _friendsPaged.Reset();
            }

            // Dropping both loaders makes allFriendsLoaded true and the list properties empty
            // until the next load.
            _friends = null;
            _friendsPaged = null;
        }

        public void ShowInviteDialog(string[] excludeIDs, string title, string message) {
            SNInviteParams @params = new SNInviteParams();
            // These are the friends to leave out of the dialog; InviteFriends sets invitingFriends
            // instead and leaves this field null.
            @params.excludeFriends = excludeIDs;
            @params.postingTitle = title;
            @params.postingMessage = message;

            _addCommand(_factory.GetInvite(@params, OnFriendsInvitedCallback));
        }

        public void InviteFriends(string[] friendsIds, string title, string message) {
            SNInviteParams @params = new SNInviteParams();
            @params.invitingFriends = friendsIds;
            @params.postingTitle = title;
            @params.postingMessage = message;

            _addCommand(_factory.GetInvite(@params, OnFriendsInvitedCallback));
        }

        private void OnFriendsInvitedCallback(IList<string> invitedFriends) {
            OnFriendsInvited.Fire(invitedFriends);
        }
    }
}
