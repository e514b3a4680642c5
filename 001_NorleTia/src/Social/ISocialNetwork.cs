/*
 * Declares a social network session contract with three parts. Events report state changes, the
 * start and finish of loading, and invited friend ids. Read-only properties expose session
 * validity, the access token, the name and the loading flag. Calls for init, login, logout, user
 * data, posts and friends report back through callbacks, and Reset and IsInited are also declared.
 */
using System;
using System.Collections.Generic;

namespace NorleTia.Social {
    public interface ISocialNetwork {
        event Action OnStateChange;
        event Action OnLoadingStarted;
        event Action OnLoadingFinished;
        event Action<IList<string>> OnFriendsInvited;

        SNBaseFriendsController friendsController { get; }
        bool isSessionValid { get; }
        bool isRealNetwork { get; }
        string accessToken { get; }
        string name { get; }
        bool isLoadingInProgress { get; }

        void Init(Action<bool> onInitComplete);
        void Login(Action<string> onLoginComplete);
        void Logout(Action onLogoutComplete);
        void DeleteSocialRequests();
        void SendReminder(RemainderData data);
        void LoadUserData(Action<SNUserData> onUserLoadComplete);
        void MakePost(SNPostData postData, Action<bool> onComplete);
        void GetFriendsData(Action<IList<SNFriendData>> onComplete);
        bool IsInited();
        void Reset();
    }
}
