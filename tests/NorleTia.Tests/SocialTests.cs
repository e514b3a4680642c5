/*
 * These tests drive a queue of social-network commands through a stub network and a factory whose
 * commands wait until the test completes them. The factory's commands and the network's loading
 * events all append to one shared log list, so each test checks order by comparing that list. The
 * factory keeps started commands oldest first, and CompleteNext or CompleteAll releases them so
 * the network can run its next queued command. Two commands are built differently: the permissions
 * command finishes inside Run from the factory's granted list, and the paged invite command adds
 * one friend per page and keeps serving later pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NorleTia.Social;
using Xunit;

namespace NorleTia.Tests
{
    public class SocialTests
    {
        /// <summary>
        /// The factory, its commands and the network events all write here, so a single assertion
        /// checks their combined order.
        /// </summary>
        private readonly List<string> _log = new List<string>();
        private readonly Factory _factory;

        public SocialTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own engine state,
            // data folder, log and factory.
            TestEngine.Fresh();
            _factory = new Factory(_log);
        }

        [Fact]
        public void N4_SocialQueue()
        {
            var network = Connect(new SNCommandPermissions());
            network.Init(ok => _log.Add("init " + ok));
            network.Login(token => _log.Add("login " + token));
            network.LoadUserData(user => _log.Add("user '" + user.name + "'"));
            network.MakePost(new SNPostData(), ok => _log.Add("post " + ok));
            Assert.True(network.isLoadingInProgress);
            // Four requests were made but only init has run, because later commands wait behind
            // the running one; the loading event is logged before that first run.
            Assert.Equal(new[] { "loading started", "run init" }, _log);

            // Each completion lets the network run the next command, which adds a new Manual to
            // pending, so CompleteAll keeps going through all four.
            _factory.CompleteAll();

            // The user name is empty because GetUserInfo sets null strings to empty, and post
            // reports True because the post data passed in is non-null.
            Assert.Equal(new[]
            {
                "loading started", "run init", "init True", "run login", "login token", "run user",
                "user ''", "run post", "post True", "loading finished",
            }, _log);
            Assert.False(network.isLoadingInProgress);

            // Another network's command completing leaves this queue's running command in place.
            _log.Clear();
            // This second network hooks no loading events, so it logs only "run init"; its init
            // reaches the shared pending list first.
            new Network(_factory, new SNCommandPermissions()).Init(ok => _log.Add("other init"));
            network.Init(ok => _log.Add("init"));
            network.Login(token => _log.Add("login"));
            // CompleteNext releases the oldest pending command, the other network's init; because
            // no "run login" follows, this network is still waiting on its own init.
            _factory.CompleteNext();
            Assert.Equal(new[] { "run init", "loading started", "run init", "other init" }, _log);
        }

        [Fact]
        public void PermissionsCommand_LogsInWhenAPermissionIsMissing_AndThatLoginDoesNotAdvanceTheQueue()
        {
            var network = Connect(new UserInfoPermissions());
            // Only public_profile is granted, so email from UserInfoPermissions is missing.
            _factory.granted = new[] { "public_profile" };
            network.LoadUserData(user => _log.Add("user"));
            network.MakePost(new SNPostData(), ok => _log.Add("post"));
            // The permissions step runs before the user command, and because email is missing a
            // login runs.
            Assert.Equal(new[] { "loading started", "run permissions", "run login" }, _log);

            // The only entry this adds is "run user": completing the login moves the queue on by
            // exactly one step.
            _factory.CompleteNext();

            Assert.Equal("run user", _log.Last());
            _factory.CompleteAll();
            // Skip(4) drops everything up to and including "run user".
            Assert.Equal(new[] { "user", "run post", "post", "loading finished" }, _log.Skip(4));
        }

        [Fact]
        public void PermissionsCommand_CompletesAtOnceWhenAllAreGranted()
        {
            var network = Connect(new UserInfoPermissions());
            // Every requested permission is granted, so Run completes without a login.
            _factory.granted = new[] { "public_profile", "email" };
            network.LoadUserData(user => _log.Add("user"));

            Assert.DoesNotContain("run login", _log);
            Assert.Equal("run user", _log.Last());
        }

        [Fact]
        public void ResetClearsCommandsWithoutCallingThem()
        {
            var network = Connect(new SNCommandPermissions());
            network.Init(ok => _log.Add("init"));
            network.Login(token => _log.Add("login"));
            network.Reset();
            // The init Manual is still pending after Reset, so CompleteAll completes it; the test
            // requires that neither callback reaches the log.
            _factory.CompleteAll();

            Assert.DoesNotContain("init", _log);
            Assert.DoesNotContain("login", _log);
            Assert.False(network.isLoadingInProgress);
        }

        [Fact]
        public void PagedFriends_ReportEachPageUntilTheLastOne()
        {
            var network = Connect(new SNCommandPermissions());
            int pages = 0;
            // The paged command's Run only parks it in pending, so CompleteAll produces page p0
            // and calls the page callback once.
            network.friendsController.LoadFriendsPaged(() => pages++);
            _factory.CompleteAll();
            Assert.Equal(1, pages);
            // HasNextPage is true while _page < 2, and after one page _page is 1.
            Assert.False(network.friendsController.allFriendsLoaded);

            // GetNextPage completes at once without passing through pending: it adds p1 and sets
            // _page to 2, which ends paging.
            network.friendsController.LoadNextFriendsPage();

            Assert.Equal(2, pages);
            Assert.True(network.friendsController.allFriendsLoaded);
            Assert.Equal(new[] { "p0", "p1" }, network.friendsController.allInviteFriends.Select(f => f.inviteToken));
            // "i1" is the fixed list returned by the factory's installed-friends command.
            Assert.Equal(new[] { "i1" }, network.friendsController.allInstalledFriends);
        }

        /// <summary>
        /// Only networks built here log loading events; networks built directly with new Network
        /// log none.
        /// </summary>
        private Network Connect(SNCommandPermissions perms)
        {
            var network = new Network(_factory, perms);
            network.OnLoadingStarted += () => _log.Add("loading started");
            network.OnLoadingFinished += () => _log.Add("loading finished");
            return network;
        }

        /// <summary>
        /// Asks for two permissions for user info so that a test can leave one of them ungranted.
        /// </summary>
        private sealed class UserInfoPermissions : SNCommandPermissions
        {
            public override string[] GetUserInfoPermissions()
            {
                return new[] { "public_profile", "email" };
            }
        }

        /// <summary>
        /// Its overrides report no valid session, no access token and not initialized.
        /// </summary>
        private sealed class Network : SNBaseNetwork
        {
            public Network(ISNBaseFactory factory, SNCommandPermissions perms) : base(factory, perms)
            {
            }

            public override bool isSessionValid
            {
                get { return false; }
            }

            public override bool isRealNetwork
            {
                get { return false; }
            }

            public override string accessToken
            {
                get { return null; }
            }

            public override string name
            {
                get { return "test"; }
            }

            protected override bool initialized
            {
                get { return false; }
            }
        }

        /// <summary>
        /// Its commands log when they run and wait until the test completes them, oldest first.
        /// </summary>
        private sealed class Factory : ISNBaseFactory
        {
            public readonly List<string> log;
            /// <summary>
            /// Commands whose Run has been called but that are not yet completed, in the order Run
            /// was called.
            /// </summary>
            public readonly List<IManual> pending = new List<IManual>();
            /// <summary>
            /// The permissions that Permissions.Run reports as granted; empty by default.
            /// </summary>
            public string[] granted = new string[0];

            public Factory(List<string> log)
            {
                this.log = log;
            }

            public void CompleteNext()
            {
                var command = pending[0];
                // Removing before Complete means a command whose Run is called during completion
                // is appended after the removal and stays pending. Calling this on an empty list
                // throws ArgumentOutOfRangeException.
                pending.RemoveAt(0);
                command.Complete();
            }

            public void CompleteAll()
            {
                // Count is read again on each pass, so commands started during a completion are
                // completed as well.
                while (pending.Count > 0)
                {
                    CompleteNext();
                }
            }

            public SNBaseCommand GetInit(Action<bool> onInitComplete, string[] permissions)
            {
                return new Manual(this, "init", () => onInitComplete(true));
            }

            public SNBaseCommand GetLogin(Action<string> onLoginComplete, string[] permissions)
            {
                return new Manual(this, "login", () => onLoginComplete("token"));
            }

            public SNBaseCommand GetPermissions(string[] permissions)
            {
                return new Permissions(this, permissions);
            }

            public SNBaseCommand GetUserInfo(Action<SNUserData> onComplete)
            {
                return new Manual(this, "user", () =>
                {
                    var user = new SNUserData();
                    user.SetNullStringsToEmpty();
                    onComplete(user);
                });
            }

            public SNBaseCommand GetMakePost(SNPostData postData, Action<bool> onComplete)
            {
                // Reports success exactly when postData is non-null.
                return new Manual(this, "post", () => onComplete(postData != null));
            }

            public SNBaseCommand GetInstalledFriends(Action<IList<string>> onComplete)
            {
                return new Manual(this, "installed", () => onComplete(new[] { "i1" }));
            }

            public SNFriendsToInvitePagedCommand GetFriendsToInvitePaged(Action<IList<SNInviteFriend>> onComplete)
            {
                return new PagedInvites(this, onComplete);
            }

            public SNBaseCommand GetLogout(Action onLogoutComplete)
            {
                // Operations that no test uses throw, so a test that reaches one fails.
                throw new NotSupportedException();
            }

            public SNBaseCommand GetDeleteRequest()
            {
                throw new NotSupportedException();
            }

            public SNBaseCommand GetSendReminder(RemainderData data)
            {
                throw new NotSupportedException();
            }

            public SNBaseCommand GetInvite(SNInviteParams inviteParams, Action<IList<string>> onInvited)
            {
                throw new NotSupportedException();
            }

            public SNBaseCommand GetFriendsData(Action<IList<SNFriendData>> onComplete)
            {
                throw new NotSupportedException();
            }

            public SNBaseCommand GetFriendsToInvite(Action<IList<SNInviteFriend>> onComplete, int limit)
            {
                throw new NotSupportedException();
            }

            public SNBaseCommand GetEmpty(Action onComplete)
            {
                throw new NotSupportedException();
            }
        }

        private interface IManual
        {
            void Complete();
        }

        private sealed class Manual : SNBaseCommand, IManual
        {
            private readonly Factory _factory;
            private readonly string _name;
            /// <summary>
            /// Not readonly because OnClear sets it to null.
            /// </summary>
            private Action _onComplete;

            public Manual(Factory factory, string name, Action onComplete)
            {
                _factory = factory;
                _name = name;
                _onComplete = onComplete;
            }

            public override void Run()
            {
                // Run only logs and parks the command; nothing completes until the test calls
                // Complete.
                _factory.log.Add("run " + _name);
                _factory.pending.Add(this);
            }

            public void Complete()
            {
                CallComplete();
            }

            protected override void OnClear()
            {
                _onComplete = null;
            }

            protected override void OnComplete()
            {
                _onComplete();
            }
        }

        private sealed class Permissions : SNPermissionsCommand
        {
            private readonly Factory _factory;

            /// <summary>
            /// The factory is passed to the base as well; the tests show a login running when a
            /// permission is missing.
            /// </summary>
            public Permissions(Factory factory, string[] perms) : base(perms, factory)
            {
                _factory = factory;
            }

            public override void Run()
            {
                _factory.log.Add("run permissions");
                // Adds every granted permission and then reports the request finished; the log
                // shows a login running only when one is missing.
                foreach (var p in _factory.granted)
                {
                    AddPermission(p);
                }

                OnRequestCompleted();
            }
        }

        private sealed class PagedInvites : SNFriendsToInvitePagedCommand, IManual
        {
            private readonly Factory _factory;
            /// <summary>
            /// The number of pages produced so far, which is also the number in each invite token.
            /// </summary>
            private int _page;

            public PagedInvites(Factory factory, Action<IList<SNInviteFriend>> onComplete) : base(onComplete)
            {
                _factory = factory;
            }

            public override void Run()
            {
                // Unlike Manual, Run logs nothing here.
                _factory.pending.Add(this);
            }

            public void Complete()
            {
                // Post-increment: the first call creates "p0" and sets _page to 1.
                AddInvitableFriend(new SNInviteFriend { inviteToken = "p" + _page++ });
                // After this call the command still serves GetNextPage, which the paging test
                // relies on.
                CallCompleteWithoutClear();
            }

            public override void GetNextPage()
            {
                Complete();
            }

            public override bool HasNextPage()
            {
                // Allows exactly two pages: after p0 and p1, _page is 2.
                return _page < 2;
            }
        }
    }
}
