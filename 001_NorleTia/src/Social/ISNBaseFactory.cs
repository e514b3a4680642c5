/*
 * Declares one factory method per social-network operation. Each method returns a command object
 * built from the operation's inputs and, where one is given, the callback that receives its
 * result. Callbacks carry the outcome as a success flag, a string, user data, or lists of ids or
 * friends. GetFriendsToInvitePaged alone returns SNFriendsToInvitePagedCommand rather than
 * SNBaseCommand, and unlike GetFriendsToInvite it takes no limit.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    /// <summary>
    /// Makes the network-specific commands that SNBaseNetwork queues.
    /// </summary>
    public interface ISNBaseFactory {
        SNBaseCommand GetInit(Action<bool> onInitComplete, string[] permissions);
        SNBaseCommand GetLogin(Action<string> onLoginComplete, string[] permissions);
        SNBaseCommand GetLogout(Action onLogoutComplete);
        SNBaseCommand GetDeleteRequest();
        SNBaseCommand GetSendReminder(RemainderData data);
        SNBaseCommand GetPermissions(string[] permissions);
        SNBaseCommand GetUserInfo(Action<SNUserData> onComplete);
        SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete);
        SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited);
        SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete);
        SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete);
        SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit);
        SNBaseCommand GetEmpty(Action onComplete);
        SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete);
    }
}
