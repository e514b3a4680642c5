/*
 * Start-up tests run the game from its first scene against a local test server and check where
 * start-up ends. The cases are the main menu with configuration, catalog, profile and texts taken
 * from the server's data, a halt when an update is required, the battle view when a battle is
 * active, the host chosen on the server scene, and events that follow the server's pushes. Scene
 * and InMainMenu are the conditions the tests wait on with Engine.RunUntil.
 */
using System;
using System.Linq;
using Components.ChooseServerScene;
using Model;
using Model.Events;
using Model.Impl;
using Model.Impl.EventSystemEvents;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Node = System.Text.Json.Nodes.JsonObject;

namespace Game.Tests
{
    public class StartUpTests
    {
        private static bool Scene(string name) => SceneManager.GetActiveScene().name == name;

        /// <summary>
        /// Both the loaded scene and the view controller's current view must be the main menu.
        /// </summary>
        private static bool InMainMenu() => Scene("MainMenu") && Main.Game.GetModel().viewController.current == GameViews.MainMenu;

        [Fact]
        public void G1_StartUp()
        {
            using var test = TestEngine.Started();
            Assert.True(Engine.RunUntil(() => Main.Game.GetModel() != null, 1));
            var model = (GameModel)Main.Game.GetModel();
            var initComplete = false;
            // This subscribes as soon as a model exists, before start-up can finish; otherwise the
            // event would be missed and initComplete would stay false.
            model.OnInitComplete += () => initComplete = true;
            Assert.True(Engine.RunUntil(InMainMenu, 10));
            var data = test.server.data;
            Assert.True(initComplete);
            Assert.Equal((int)data["configuration"]["chest"]["timeForOneHardMoney"], model.configuration.chest.timeForOneHardMoney);
            Assert.Equal(data["catalog"]["units"].AsArray().Count, model.catalog.units.Length);
            Assert.Equal((int)data["profile"]["moneySoft"], model.profileController.profile.moneySoft);
            Assert.Equal("Restart", Locale.GetText("ET_RESTART"));
            // A missing key comes back as the key itself.
            Assert.Equal("NO_SUCH_KEY", Locale.GetText("NO_SUCH_KEY"));
            Assert.True(Engine.RunUntil(() => model.assetBundleManager.allBundles.Values.All(x => x.isBundleCached), 5));

            // A second run with the same persistent data starts a session for the stored user.
            TestEngine.EndGame();
            // EndGame resets the engine, but Fresh is not called, so the persistent data folder is
            // kept and the stored user is found again. The server is handed to the host again
            // after the reset.
            Host.Program.UseServer(test.server);
            TestEngine.StartGame();
            Assert.True(Engine.RunUntil(InMainMenu, 10));
            Assert.Equal(test.user.id, Main.Game.GetModel().userInfo.userId);
        }

        [Fact]
        public void Must_update_stops_start_up()
        {
            // The required version is one above the game's own, e.g. 120 gives 121, so the running
            // version counts as too old.
            using var test = TestEngine.Started(x => x["news"]["mustUpdateBelow"] = Main.Game.GetVersionInt() + 1);
            Assert.False(Engine.RunUntil(() => Scene("MainMenu"), 3));
            var model = (GameModel)Main.Game.GetModel();
            // The user is created and the update news is read, but the model never initializes and
            // the catalog stays unready.
            Assert.True(model.userInfo.isUserCreated);
            Assert.Equal(Model.News.UpdateType.Must, model.newsSystem.newsAboutUpdate.appUpdateType);
            Assert.False(model.isInitialized);
            Assert.False(model.catalog.isReady);
        }

        [Fact]
        public void A_battle_in_progress_sends_ChooseScene_to_the_battle_view()
        {
            using var test = TestEngine.Started();
            Assert.True(Engine.RunUntil(() => Main.Game.GetModel()?.catalog.isReady == true, 10));
            test.server.Push(test.user, "client.battle.battleActiveInfo", new Node { ["arenaId"] = 1 });
            Assert.True(Engine.RunUntil(() => Scene("Battle") && Main.Game.GetModel().viewController.current == GameViews.Battle, 10));
        }

        [Fact]
        public void InitModelWithServer_starts_the_game_on_its_host()
        {
            TestEngine.Fresh(wallClock: true);
            using var test = new TestServer();
            // The debug URL names a different loopback address with the server's port, so the test
            // expects the chooser's Host to replace it.
            Resources.Load<GameSettings>("GameSettings").ServerUrlDebug = "ws://127.0.0.2:" + test.server.url.Port + "/";
            Host.Program.SetUpScenes();
            var chooser = new GameObject("ChooseServer").AddComponent<InitModelWithServer>();
            chooser.Host = "127.0.0.1";
            chooser.InitModel();
            Assert.True(Engine.RunUntil(InMainMenu, 10));
            Assert.Single(test.server.users);
        }

        [Fact]
        public void Events_are_loaded_and_follow_the_server_pushes()
        {
            // No timed chest slots: the only events are the test's.
            using var test = TestEngine.Started(x => x["timedChestSlots"] = new System.Text.Json.Nodes.JsonArray());
            var model = TestEngine.Initialized();
            var events = model.eventManager;
            var user = test.user;
            var changes = 0;
            events.OnEventsChanged += () => changes++;
            var now = DateTime.UtcNow;
            var arena = test.server.AddEvent(user, "newArena", new Node { ["arenaId"] = 2 }, now, now.AddHours(1));
            test.server.AddEvent(user, "unknown", new Node(), now, now.AddHours(1));
            test.server.AddEvent(user, "chestHourly", new Node { ["state"] = "idle", ["slot"] = 1, ["chestId"] = 99 }, now, now);
            var chest = test.server.AddEvent(user, "chestHourly", new Node { ["state"] = "idle", ["slot"] = 2, ["chestId"] = 1 }, now, now);
            Assert.True(Engine.RunUntil(() => changes == 4, 2));
            Assert.Equal(2, events.GetEvent<NewArena>().newArenaId);
            // Of the four events only two are kept, the arena and one chest; the reload below
            // finds that chest in slot 2.
            Assert.Equal(2, events.GetEvents<Event>().Count());

            chest["parameters"]["state"] = "active";
            user.events.Remove(arena);
            // One push carries the changed chest and the arena's id to remove, and it counts as a
            // single change.
            test.server.PushEvents(user, new[] { chest }, (int)arena["id"]);
            Assert.True(Engine.RunUntil(() => changes == 5, 2));
            Assert.Null(events.GetEvent<NewArena>());
            Assert.Equal(Model.Chest.ChestInSlotState.Ready, events.GetEvent<ChestHourly>().state);

            Main.Game.RestartGame();
            var loaded = TestEngine.Initialized(model).eventManager;
            Assert.Equal(2, loaded.GetEvent<ChestHourly>().slotIndex);
        }
    }
}
