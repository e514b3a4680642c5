/*
 * Holds the installed-friend IDs and invitable friends from one load, and builds the commands that
 * fill them. The exposed enumerables are the live lists, so later loads and Reset show through
 * them.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public class SNBaseFriends {
        protected List<string> mInstalledFriendsIDs;
        protected List<SNInviteFriend> mFriendsToInvite;
        
        public SNBaseFriends() {
            mInstalledFriendsIDs = new List<string>();
            mFriendsToInvite = new List<SNInviteFriend>();
        }

        public IEnumerable<SNInviteFriend> allInviteFriends { get { return mFriendsToInvite; } }
        public IEnumerable<string> allInstalledFriends { get { return mInstalledFriendsIDs; } }

        public void Reset() {
            mInstalledFriendsIDs.Clear();
            mFriendsToInvite.Clear();
        }

        public virtual SNBaseCommand[] InstantiateRunCommands(ISNBaseFactory factory, Action onComplete, int limit = 0) {
            // Order matters in a sequential queue: the command carrying onComplete is placed last,
            // so it runs after both loads have delivered.
            var commands = new SNBaseCommand[3];
            commands[0] = factory.GetInstalledFriends(OnInstalledFriendsLoaded);
            commands[1] = factory.GetFriendsToInvite(OnInviteFriendsLoaded, limit);
            commands[2] = factory.GetEmpty(onComplete);

            return commands;
        }

        protected void OnInstalledFriendsLoaded(IEnumerable<string> installedFriends) {
            // A null result empties the list; otherwise IDs are appended without removing
            // duplicates.
            if (installedFriends != null) {
                mInstalledFriendsIDs.AddRange(installedFriends);
            } else {
                mInstalledFriendsIDs.Clear();
            }
        }

        protected virtual void OnInviteFriendsLoaded(IEnumerable<SNInviteFriend> inviteFriends) {
            if (inviteFriends != null) {
                inviteFriends.ForEach(x => {
                    bool addToList = true;

                    // This is a linear scan by inviteToken. Accepted friends are added as the scan
                    // goes, so duplicates are dropped both within one batch and across repeated
                    // deliveries.
                    for (int j = 0; j < mFriendsToInvite.Count; j++) {
                        if (x.inviteToken == mFriendsToInvite[j].inviteToken) {
                            addToList = false;
                            break;
                        }
                    }

                    if (addToList) {
                        mFriendsToInvite.Add(x);
                    }
                });
            } else {
                // A null result likewise empties the list, including friends from earlier pages.
                mFriendsToInvite.Clear();
            }
        }
    }
}
