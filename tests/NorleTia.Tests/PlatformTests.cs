/*
 * Tests platform helpers: the push notification token, Facebook start-up, device facts, a
 * temporary "internet not reachable" flag, and saving and restoring a GameObject's active state.
 * The tests set Application.platform and the Screen values directly. They advance time with
 * Engine.RunFrames and Engine.RunUntil after TestEngine.Fresh resets the engine. Coroutines run on
 * a bare Host component.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using NorleTia.Notifications;
using NorleTia.ObjectState;
using NorleTia.Social.Facebook;
using UnityEngine;
using Xunit;

namespace NorleTia.Tests
{
    public class PlatformTests
    {
        public PlatformTests()
        {
            TestEngine.Fresh();
        }

        [Fact]
        public void N3_PushToken()
        {
            // Set before NotificationToken is used, so the Android provider is the one chosen.
            Application.platform = RuntimePlatform.Android;
            string refreshed = null;
            NotificationToken.tokenRefresh += token => refreshed = token;
            Assert.True(NotificationToken.isAvailable);
            Assert.Null(NotificationToken.token);

            NotificationToken.AskForPermissions();
            // The token appears only after frames run; it arrives through tokenRefresh, and the
            // same value is kept in NotificationToken.token.
            Engine.RunFrames(2);

            Assert.False(string.IsNullOrEmpty(refreshed));
            Assert.Equal(refreshed, NotificationToken.token);

            // On iOS (the provider is chosen once per process, so its choice is made again here): once permission was
            // asked, the device token is raised once, as hex.
            TestEngine.Fresh();
            Application.platform = RuntimePlatform.IPhonePlayer;
            // Calls the private static method by name through reflection, so renaming that method
            // breaks this test only at run time.
            typeof(NotificationToken).GetMethod("getProvider", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            var tokens = new List<string>();
            NotificationToken.tokenRefresh += tokens.Add;
            Assert.True(NotificationToken.isAvailable);
            NotificationToken.AskForPermissions();
            Engine.RunFrames(30);
            Assert.Equal(new[] { NotificationToken.token }, tokens);
            // One or more pairs of uppercase hex digits, so the raised token is never empty.
            Assert.Matches("^([0-9A-F]{2})+$", tokens[0]);
        }

        [Fact]
        public void N5_FacebookStartup()
        {
            var calls = 0;
            Assert.Equal(FacebookInitializer.InitializationState.NotInitialized, FacebookInitializer.state);
            // Waiting before Init throws on the first MoveNext.
            Assert.Throws<System.InvalidOperationException>(() => FacebookInitializer.WaitForInitialization().MoveNext());

            FacebookInitializer.Init(() => calls++);
            Assert.Equal(FacebookInitializer.InitializationState.InitializationInProgress, FacebookInitializer.state);
            // A second caller's callback waits for the start-up too.
            FacebookInitializer.Init(() => calls += 10);
            // Neither callback runs during Init; both wait for start-up to finish.
            Assert.Equal(0, calls);

            var wait = FacebookInitializer.WaitForInitialization();
            Assert.True(Engine.RunUntil(() => !wait.MoveNext(), 1));

            Assert.Equal(FacebookInitializer.InitializationState.Initialized, FacebookInitializer.state);
            // Both queued callbacks ran: 1 + 10 = 11. Once initialized, Init runs a new callback
            // at once, giving 111.
            Assert.Equal(11, calls);
            FacebookInitializer.Init(() => calls += 100);
            Assert.Equal(111, calls);
        }

        [Fact]
        public void N6_PlatformFacts()
        {
            Assert.False(Platform.isDevicePhone);
            Application.platform = RuntimePlatform.Android;
            Screen.width = 1080;
            Screen.height = 1920;
            Screen.dpi = 480;
            // Same 1080 by 1920 pixels on Android: 480 dpi counts as a phone and 160 dpi does not,
            // so the dpi alone changes the result.
            Assert.True(Platform.isDevicePhone);
            Screen.dpi = 160;
            Assert.False(Platform.isDevicePhone);
            Assert.Equal("Android", Platform.os);
            Assert.StartsWith(Application.persistentDataPath, Platform.TryGetPathInPersistentDataPath("errors.json"));
        }

        [Fact]
        public void NotReachableFlag_HoldsForItsSecondsThenTheDeviceStateShows()
        {
            // The flag makes the internet read as unreachable for one second.
            Platform.FlagInternetNotReachable(1);
            Assert.False(Platform.IsInternetReachable());
            var host = new GameObject("host").AddComponent<Host>();
            var done = false;
            host.StartCoroutine(Wait(() => done = true));

            // Five frames are not enough to end the one-second flag; RunUntil then finishes the
            // wait within its limit of 2.
            Engine.RunFrames(5);
            Assert.False(done);
            Assert.True(Engine.RunUntil(() => done, 2));
            Assert.True(Platform.hasInternetConnection);

            Platform.FlagInternetNotReachable(5);
            // A later call replaces the earlier one, and zero seconds clears the flag at once.
            Platform.FlagInternetNotReachable(0);
            Assert.True(Platform.IsInternetReachable());
        }

        [Fact]
        public void N7_ObjectState()
        {
            var go = new GameObject("panel");
            var state = new GameObjectActiveState(go, false);
            // Restoring before any state was remembered throws.
            Assert.Throws<System.InvalidOperationException>(() => state.RestoreState());

            // The remembered state is the object's current active flag, true here. Restoring after
            // setting the desired false makes the object active again.
            state.RememberState();
            state.SetToDesiredState();
            Assert.False(go.activeSelf);
            state.RestoreState();
            Assert.True(go.activeSelf);
        }

        /// <summary>
        /// Coroutine that waits for Platform's internet wait to finish, then calls done.
        /// </summary>
        private static IEnumerator Wait(System.Action done)
        {
            yield return Platform.WaitForInternetConnection();
            done();
        }

        /// <summary>
        /// Empty component, needed only to host the coroutine.
        /// </summary>
        private sealed class Host : MonoBehaviour
        {
        }
    }
}
