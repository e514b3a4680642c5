/*
 * Each test starts the game against a local test server, waits for its initialized model, then
 * breaks the connection or a request and checks what follows: a restart, a timeout callback or a
 * silent reconnect. A restart shows as TestEngine.Initialized(previous) returning a new
 * initialized model that differs from the one passed in. Disposing the TestServer at the end ends
 * the game and stops the server.
 */
using NorleTia;
using NorleTia.WinSystem;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RuntimeTests
    {
        [Fact]
        public void G2_Connection()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            var user = test.user;
            Assert.Equal(user.id, model.userInfo.userId);
            Assert.Equal(user.token, model.userInfo.token);

            // A lost connection's dialog restarts the game, opening no window on the way.
            var ping = Networking.PingService.instance;
            // SetState is reached by reflection with the tests' binding flags and set to the error
            // state, as if a ping had found the connection gone.
            typeof(Networking.PingService).GetMethod("SetState", TestEngine.Fields).Invoke(ping, new object[] { Networking.EConnectionState.Error });
            // The newest window is the one the error opened; the cast fails if anything else is on
            // top.
            var box = (WndMessageBox)WinManager.instance.windows[^1];
            Assert.Equal("Connection lost", box.info.text);
            var opened = 0;
            // Counting starts here, so the box itself is not counted.
            WinManager.instance.OnWindowOpened += _ => opened++;
            UICamera.Click(TestEngine.Child(box, "customgreen"));
            Assert.Equal(0, opened);
            var restarted = TestEngine.Initialized(model);
            Assert.Equal(user.id, restarted.userInfo.userId);
            // A single server user means the restart logged in as the stored user instead of
            // making a new one.
            Assert.Single(test.server.users);
        }

        [Fact]
        public void Request_with_no_answer_calls_its_error_callback_at_the_timeout()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            string error = null;
            var answered = false;
            CoroutineHelper.Start(model.communicator.SendMessage("config.get", "client.unknown", null, x => answered = true, x => error = x, 1));
            // With a one-second timeout nothing is reported after half a second, and the error
            // arrives within the next second.
            Assert.False(Engine.RunUntil(() => error != null, 0.5f));
            Assert.True(Engine.RunUntil(() => error != null, 1));
            Assert.False(answered);
        }

        [Fact]
        public void Server_errors_restart_the_game_once()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            var restarts = 0;
            model.OnRestart += () => restarts++;
            model.communicator.Send("no.such.method", null);
            model.communicator.Send("no.such.method", null);
            var restarted = TestEngine.Initialized(model);
            // A full second of frames runs with no condition to stop it, so a late second restart
            // would still be counted.
            Engine.RunUntil(() => false, 1);
            Assert.Same(restarted, Main.Game.GetModel());
            Assert.Equal(1, restarts);
        }

        [Fact]
        public void Dropped_stream_reconnects_silently_when_allowed_and_restarts_when_not()
        {
            using var test = TestEngine.Started();
            var model = TestEngine.Initialized();
            var user = test.user;
            model.SetAllowanceForSilentReconnect(true);
            test.server.Drop(user.id);
            Assert.True(Engine.RunUntil(() => !model.communicator.isConnected, 2));
            Assert.True(Engine.RunUntil(() => model.communicator.isConnected, 5));
            model.userSettings.SetValue("reconnected", "yes");
            Assert.True(Engine.RunUntil(() => (string)user.settings["reconnected"] == "yes", 2));
            Assert.Same(model, Main.Game.GetModel());

            model.SetAllowanceForSilentReconnect(false);
            test.server.Drop(user.id);
            TestEngine.Initialized(model);
        }
    }
}
