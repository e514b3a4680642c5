// The example's social network: its commands complete as soon as they run.
namespace NorleTia.Example
{
    using System;
    using System.Collections.Generic;
    using NorleTia.Social;

    internal sealed class ExampleNetwork : SNBaseNetwork
    {
        /// <summary>
        /// The same factory builds every command, so the token and init flag its commands set are
        /// what this network reports.
        /// </summary>
        private readonly ExampleFactory _factory;

        /// <summary>
        /// The factory goes to the base as the source of commands and is also kept here, because
        /// its flag and token are this network's state.
        /// </summary>
        public ExampleNetwork(ExampleFactory factory) : base(factory, new SNCommandPermissions())
        {
            _factory = factory;
        }

        /// <summary>
        /// True from when GetLogin builds a login command until GetLogout builds a logout command,
        /// because the token is set and cleared as each command is created, not when it runs.
        /// </summary>
        public override bool isSessionValid
        {
            get { return _factory.token != null; }
        }

        public override bool isRealNetwork
        {
            get { return false; }
        }

        public override string accessToken
        {
            get { return _factory.token; }
        }

        public override string name
        {
            get { return "example"; }
        }

        /// <summary>
        /// Becomes true once an InitCommand built by the factory has run.
        /// </summary>
        protected override bool initialized
        {
            get { return _factory.initialized; }
        }
    }

    internal sealed class ExampleFactory : ISNBaseFactory
    {
        public bool initialized;
        public string token;

        public SNBaseCommand GetInit(Action<bool> onInitComplete, string[] permissions)
        {
            return new InitCommand(this, onInitComplete);
        }

        public SNBaseCommand GetLogin(Action<string> onLoginComplete, string[] permissions)
        {
            // The token is "token-" plus the first 8 of the 32 hex digits of a new GUID in "N"
            // form, 14 characters in all; each login replaces the last one.
            token = "token-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            return new SNCallbackCommand<string>(onLoginComplete, token);
        }

        public SNBaseCommand GetLogout(Action onLogoutComplete)
        {
            token = null;
            return new SNCallbackCommand(onLogoutComplete);
        }

        public SNBaseCommand GetDeleteRequest()
        {
            return new SNMockCommand();
        }

        public SNBaseCommand GetSendReminder(RemainderData data)
        {
            return new SNMockCommand();
        }

        public SNBaseCommand GetPermissions(string[] permissions)
        {
            return new PermissionsCommand(permissions, this);
        }

        public SNBaseCommand GetUserInfo(Action<SNUserData> onComplete)
        {
            return new SNCallbackCommand<SNUserData>(onComplete, new SNUserData { id = "42", name = "Ann" });
        }

        public SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete)
        {
            // Reports success for any non-null post, without sending anything.
            return new SNCallbackCommand<bool>(onComplete, postData != null);
        }

        public SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited)
        {
            // Hands the requested friends straight back as the invited ones; inviteParams must not
            // be null.
            return new SNCallbackCommand<IList<string>>(onInvited, inviteParams.invitingFriends);
        }

        public SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete)
        {
            return new SNCallbackCommand<IList<SNFriendData>>(onComplete, new List<SNFriendData>());
        }

        public SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete)
        {
            return new SNCallbackCommand<IList<string>>(onComplete, new[] { "friend-1" });
        }

        public SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit)
        {
            // The limit is ignored: the same two friends come back every time.
            return new SNCallbackCommand<IList<SNInviteFriend>>(onComplete,
                new[] { new SNInviteFriend { inviteToken = "friend-2" }, new SNInviteFriend { inviteToken = "friend-3" } });
        }

        public SNBaseCommand GetEmpty(Action onComplete)
        {
            return new SNCallbackCommand(onComplete);
        }

        public SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete)
        {
            // Paged loading is not offered; GetFriendsToInvite is the way to get friends to
            // invite.
            throw new NotSupportedException("The example loads friends in one go.");
        }

        private sealed class InitCommand : SNInitCommand
        {
            private readonly ExampleFactory _factory;

            public InitCommand(ExampleFactory factory, Action<bool> onComplete) : base(onComplete)
            {
                _factory = factory;
            }

            /// <summary>
            /// Read after Run has set the flag, so it is already true when CallComplete runs.
            /// </summary>
            protected override bool initedSuccessful
            {
                get { return _factory.initialized; }
            }

            public override void Run()
            {
                // The flag is set before CallComplete so that initedSuccessful and the network's
                // initialized property both read true during completion.
                _factory.initialized = true;
                CallComplete();
            }
        }

        private sealed class PermissionsCommand : SNPermissionsCommand
        {
            private readonly string[] _permissions;

            /// <summary>
            /// The array is kept as well as passed to the base, because Run walks it.
            /// </summary>
            public PermissionsCommand(string[] permissions, ISNBaseFactory factory) : base(permissions, factory)
            {
                _permissions = permissions;
            }

            public override void Run()
            {
                // Every requested permission is granted; an empty array completes with none added.
                foreach (var permission in _permissions)
                {
                    AddPermission(permission);
                }

                OnRequestCompleted();
            }
        }
    }
}
