/*
 * An invite-friends command that can fetch further pages; SNBaseFriendsPaged calls GetNextPage and
 * uses HasNextPage for allFriendsLoaded.
 */
using System;
using System.Collections.Generic;


namespace NorleTia.Social {
    public abstract class SNFriendsToInvitePagedCommand : SNFriendsToInviteCommand {
        //Constructors
        public SNFriendsToInvitePagedCommand(Action<IList<SNInviteFriend>> onComplete) : base(onComplete) {
        }

        //Public Methods
        public abstract void GetNextPage();
        public abstract bool HasNextPage();
    }
}
