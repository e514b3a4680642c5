/*
 * UI tests cover audio, localized texts, the screen crossfade, greying sprites and local
 * notifications. The audio and notification tests run a full game against a local test server. The
 * others start from TestEngine.Fresh on a fixed 0.05 s frame and build only what they need, with
 * Fake models. Source gets a channel's AudioSource, and Played lists the clip names that source
 * has played, in order, which the sound checks compare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Audio;
using Model;
using NorleTia.Audio;
using NorleTia.Notifications;
using UI.Localization;
using UnityEngine;
using Xunit;
using Node = System.Text.Json.Nodes.JsonObject;

namespace Game.Tests
{
    public class UiTests
    {
        /// <summary>
        /// A channel has to be a Component for this cast to succeed.
        /// </summary>
        private static AudioSource Source(IChannel channel) => ((Component)channel).GetComponent<AudioSource>();

        private static string[] Played(IChannel channel) => Source(channel).played.Select(x => x.clip.name).ToArray();

        private static GameObject Button() => new GameObject("button").AddComponent<UIButton>().gameObject;

        [Fact]
        public void G11_Audio()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            Assert.True(Engine.RunUntil(() => model.viewController.current == GameViews.MainMenu, 10));
            var music = Source(M3AudioController.musicChannel);
            // Main-menu music loops at a quarter volume.
            Assert.Equal(("music_main_menu", true, 0.25f), (music.clip.name, music.loop, music.volume));
            model.viewController.SetSceneAndUnloadUnused(GameViews.Battle, GameViews.MainMenu, null);
            // The battle track replaces it as soon as the view is set, with no frame run.
            Assert.Equal("music_battle", music.clip.name);

            // A tap sounds at the end of its frame, unless the button played its own sound; other objects are silent.
            var before = Played(M3AudioController.eventChannel).Length;
            UICamera.Click(Button());
            Engine.RunFrame();
            UICamera.Click(Button());
            // This sound plays in the same frame as the second click, so that click's tap is
            // dropped and only swipe is heard.
            M3AudioController.PlayEvent(EAudioEventTag.Swipe);
            Engine.RunFrame();
            UICamera.Click(new GameObject("label"));
            Engine.RunFrame();
            Assert.Equal(new[] { "menu_tap", "swipe" }, Played(M3AudioController.eventChannel).Skip(before));
        }

        [Fact]
        public void Audio_settings_mute_and_delays()
        {
            TestEngine.Fresh();
            // The model fake answers only viewController; its other members return their defaults.
            M3AudioController.Init(Fake.Of<IGameModel>(new { viewController = Fake.Of<IViewController>() }),
                Resources.Load<AudioContainer>("AudioContainer"));
            M3AudioController.musicOn = false;
            Assert.True(Source(M3AudioController.musicChannel).mute);
            Assert.False(Source(M3AudioController.eventChannel).mute);
            M3AudioController.audioEffectsOn = false;
            // Turning effects off leaves the music setting as it was.
            Assert.True(Source(M3AudioController.eventChannel).mute);
            Assert.False(M3AudioController.musicOn);

            // A delayed sound is not the button's own: the tap plays first. Parallel sounds fall in 0.1 s apart.
            var button = new GameObject("trigger").AddComponent<UIEventTrigger>().gameObject;
            UICamera.Click(button);
            M3AudioController.PlayEventDelayed(EAudioEventTag.HintShow, 0.5f);
            // Twenty frames of 0.05 s make one second, long enough for the 0.5 s delay.
            Engine.RunFrames(20);
            UICamera.Click(button);
            M3AudioController.PlayEventParallel(EAudioEventTag.ChestAppear);
            M3AudioController.PlayEventParallel(EAudioEventTag.ChestDrop);
            Engine.RunFrames(5);
            Assert.Equal(new[] { "menu_tap", "hint_show", "chest_appear", "chest_drop" }, Played(M3AudioController.eventChannel));
            var played = Source(M3AudioController.eventChannel).played;
            // With 0.05 s frames the gap between the tap and the delayed sound may miss 0.5 s by
            // up to 0.1 s either way.
            Assert.InRange(played[1].time - played[0].time, 0.4f, 0.6f);
            // A 0.1 s spacing falls on the second or third frame, giving a gap of 0.1 or 0.15 s.
            Assert.InRange(played[3].time - played[2].time, 0.09f, 0.16f);
        }

        [Fact]
        public void G12_UiHelpers()
        {
            TestEngine.Fresh();
            Locale.Switch("en", new Dictionary<string, string> { ["ET_RESTART"] = "Restart" });
            var label = new GameObject("label").AddComponent<UILabel>();
            label.text = "ET_RESTART";
            label.gameObject.AddComponent<LocalizedLabel>();
            var content = new GameObject("content").AddComponent<LocalizeContentComponent>();
            content.defaultLocaleGo = new GameObject("default");
            content.LocaleInfoList = new[] { new LocalizeContentComponent.LocaleInfo { locale = "ru", gameObject = new GameObject("ru") } };
            Engine.RunFrame();
            // LocalizedLabel turns the key into its text after a frame.
            Assert.Equal("Restart", label.text);
            Assert.True(content.defaultLocaleGo.activeSelf);
            Locale.Switch("ru", new Dictionary<string, string> { ["ET_RESTART"] = "Перезапустить" });
            // Later switches update the label at once, without a frame.
            Assert.Equal("Перезапустить", label.text);
            // The ru locale has its own object, so the default one is hidden and the ru one is
            // shown.
            Assert.Equal((false, true), (content.defaultLocaleGo.activeSelf, content.LocaleInfoList[0].gameObject.activeSelf));
            Locale.Switch("en", new Dictionary<string, string>());

            bool covered = false, uncovered = false;
            CrossfadeEffect.BeginEffect(() => covered = true);
            Assert.True(Engine.RunUntil(() => covered, 1));
            Engine.RunFrames(5);
            Assert.True(CrossfadeEffect.isActive);
            // Reads the private static fields that hold the capture and its sprite.
            T Cover<T>(string name) => (T)typeof(CrossfadeEffect).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            var (capture, sprite) = (Cover<Texture2D>("_texture"), Cover<SpriteRenderer>("_back").sprite);
            CrossfadeEffect.EndEffect(0.5f, () => uncovered = true);
            Assert.True(Engine.RunUntil(() => uncovered, 2));
            Assert.False(CrossfadeEffect.isActive);
            // The capture and its sprite go with the cover.
            Engine.RunFrame();
            // Both compare equal to null while the references are not null, so they were destroyed
            // and not just released.
            Assert.True(capture == null && sprite == null && !ReferenceEquals(capture, null));

            // SetBW greys every ExtShaderUISprite below it, and finds them again once one of them is gone.
            var root = new GameObject("root");
            ExtShaderUISprite Sprite(Transform parent)
            {
                var go = new GameObject("sprite");
                go.transform.parent = parent;
                return go.AddComponent<ExtShaderUISprite>();
            }
            var a = Sprite(root.transform);
            // b sits under a, so greying reaches objects below the direct children.
            var b = Sprite(a.transform);
            var bw = root.AddComponent<SetBW>();
            bw.BWOnOff(true);
            Assert.All(new[] { a, b }, x => Assert.Equal(ExtShaderUISprite.EShaderType.GrayScale, x.shaderType));
            UnityEngine.Object.Destroy(b.gameObject);
            var c = Sprite(root.transform);
            // The frame lets the destroy of b take effect before the second call.
            Engine.RunFrame();
            bw.BWOnOff(true);
            // c was added after the first call, so it is found by a new search.
            Assert.Equal(ExtShaderUISprite.EShaderType.GrayScale, c.shaderType);
        }

        private static DateTime Tomorrow(int hour) => DateTime.Today.AddDays(1).AddHours(hour);

        /// <summary>
        /// Leaves the user with only active slot-1 chests ending at the given times: the push tells
        /// the game to remove every current event, then the server's list is emptied and the chests
        /// are added.
        /// </summary>
        private static GameServer.User ChestsOnly(TestServer test, params DateTime[] readyAt)
        {
            var user = test.user;
            test.server.PushEvents(user, new Node[0], user.events.Select(x => (int)x["id"]).ToArray());
            user.events.Clear();
            foreach (var time in readyAt)
                test.server.AddEvent(user, "chestHourly", new Node { ["state"] = "active", ["slot"] = 1, ["chestId"] = 1 }, DateTime.UtcNow, time);
            return user;
        }

        [Fact]
        public void G13_GameNotifications()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            ChestsOnly(test, Tomorrow(2));
            Assert.True(Engine.RunUntil(() => model.eventManager.GetEvents<Model.Chest.IChestInSlot>().Count() == 1, 5));
            Engine.Pause(true);
            var notification = Assert.Single(LocalNotification.GetSheduledNotifications());
            // A chest ready at 02:00 is announced at 07:00 instead.
            Assert.Equal(Tomorrow(7), notification.when);
            Engine.Pause(false);
            // Resuming clears what the pause scheduled.
            Assert.Empty(LocalNotification.GetSheduledNotifications());
        }

        [Fact]
        public void Chest_notifications_are_spaced_and_dropped_on_restart()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            ChestsOnly(test, Tomorrow(12), Tomorrow(12), DateTime.Now.AddSeconds(-5));
            Assert.True(Engine.RunUntil(() => model.eventManager.GetEvents<Model.Chest.IChestInSlot>().Count() == 3, 5));
            Engine.Pause(true);
            // Two chests ready at noon give notices 0 and 10 minutes after it; the chest that was
            // ready five seconds ago gives none.
            Assert.Equal(new[] { 0, 10.0 }, LocalNotification.GetSheduledNotifications().Select(x => Math.Round((x.when - Tomorrow(12)).TotalMinutes, 2)).Order());
            Assert.Equal(2, Notifications.NotificationsInitializer.instance.Restore().Count);

            Engine.Pause(false);
            Main.Game.RestartGame();
            Engine.Pause(true);
            // After the restart the pause schedules nothing.
            Assert.Empty(LocalNotification.GetSheduledNotifications());
        }
    }
}
