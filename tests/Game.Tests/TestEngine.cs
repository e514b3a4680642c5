using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh engine for each test: a new persistent data folder, and frames of a fixed 0.05 s unless a test
    /// needs the wall clock (a real socket's timeouts).
    /// </summary>
    internal static class TestEngine
    {
        public static void Fresh(bool wallClock = false)
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            Engine.Reset();
            Engine.fixedStep = wallClock ? null : 0.05f;
            // The audio controller starts once a process; the next game starts it again.
            typeof(Audio.M3AudioController).GetField("s_container", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .SetValue(null, null);
            // A fade that the last game left running ends with it.
            typeof(CrossfadeEffect).GetProperty("isActive").SetValue(null, false);
        }

        /// <summary>
        /// Loads the host's first scene, as the game's start does.
        /// </summary>
        public static void StartGame()
        {
            Host.Program.SetUpScenes();
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }

        /// <summary>
        /// The game's model once initialized, when it is not the one given.
        /// </summary>
        public static Model.Impl.GameModel Initialized(Model.IGameModel previous = null)
        {
            Model.Impl.GameModel model = null;
            Assert.True(Engine.RunUntil(() => (model = Main.Game.GetModel() as Model.Impl.GameModel) != null && model != previous && model.isInitialized, 10));
            return model;
        }

        /// <summary>
        /// Ends the game's model as a restart does, in a reset engine where the first scene loads empty.
        /// </summary>
        public static void EndGame()
        {
            Engine.Reset();
            Engine.buildScenes = Host.Program.scenes;
            Main.Game.RestartGame();
            // The scene's end, which the engine's reset skips, clears the tutorial's battle.
            Tutorial.Base.TutorialEvents.Raise(Tutorial.Base.TutorialEvents.Battle);
        }

        /// <summary>
        /// The game started against the server stand-in, its data changed first.
        /// </summary>
        public static TestServer Started(Action<System.Text.Json.Nodes.JsonObject> change = null)
        {
            Fresh(wallClock: true);
            var test = new TestServer();
            change?.Invoke(test.server.data);
            StartGame();
            return test;
        }

        /// <summary>
        /// The game in the main menu against the server stand-in, its data changed first, once the lobby has started.
        /// </summary>
        public static TestServer MainMenu(Action<System.Text.Json.Nodes.JsonObject> change = null)
        {
            var test = Started(change);
            Initialized();
            Assert.True(Engine.RunUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainMenu"
                && Scene<UI.Lobby.LobbyScreen>().currentScreenState == UI.Lobby.LobbyScreen.CurrentScreenState.MainLobby, 10));
            return test;
        }

        /// <summary>
        /// Marks the lessons completed for the user, as if they had been played.
        /// </summary>
        public static void Completed(params string[] lessons) =>
            Array.ForEach(lessons, x => Main.Game.GetModel().userSettings.SetValue("tc." + x, "1"));

        public const System.Reflection.BindingFlags Fields = Host.Scenes.Fields;

        public static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Fields).GetValue(o);

        /// <summary>
        /// The scene's one object of that type.
        /// </summary>
        public static T Scene<T>() where T : UnityEngine.Object => System.Linq.Enumerable.Single(UnityEngine.Object.FindObjectsOfType<T>());

        /// <summary>
        /// The object that stands for the name.
        /// </summary>
        public static GameObject Named(string name) => Tutorial.Base.TutorialObject.GetTutorialObject(name).gameObject;

        /// <summary>
        /// The object's child of that name.
        /// </summary>
        public static GameObject Child(Component parent, string name) => parent.transform.Cast<Transform>().Single(x => x.name == name).gameObject;

        /// <summary>
        /// A finger swiped over the driver's gems along the path.
        /// </summary>
        public static void Swipe(M3.Components.Match3Driver driver, System.Collections.Generic.IEnumerable<M3.Point> path) =>
            UICamera.Swipe(path.Select(p => driver.GetComponentsInChildren<M3.Components.Match3GemTouch>()
                .Single(x => x.transform.localPosition.Equals(new Vector3(p.x, p.y, 0))).gameObject).ToArray());

        /// <summary>
        /// The texts of the labels below the object, in order.
        /// </summary>
        public static string[] Labels(Component parent) => parent.GetComponentsInChildren<UILabel>().Select(x => x.text).ToArray();
    }

    /// <summary>
    /// The game-server stand-in on a free loopback port, with the GameSettings asset pointing at it. Dispose ends the
    /// game and stops the server.
    /// </summary>
    internal sealed class TestServer : IDisposable
    {
        public readonly GameServer.Server server = GameServer.Server.Start(0);

        public TestServer() => Host.Program.UseServer(server);

        /// <summary>
        /// The one user the game has made.
        /// </summary>
        public GameServer.User user => System.Linq.Enumerable.Single(server.users.Values);

        public void Dispose()
        {
            TestEngine.EndGame();
            server.Dispose();
        }
    }

    /// <summary>
    /// An interface answered from an anonymous object's properties (a delegate is called with the arguments);
    /// other members return their default. Every call is recorded.
    /// </summary>
    public class Fake : System.Reflection.DispatchProxy
    {
        public readonly System.Collections.Generic.List<(string name, object[] args)> calls = new();
        private object _values;

        public static T Of<T>(object values = null) where T : class
        {
            var fake = Create<T, Fake>();
            ((Fake)(object)fake)._values = values;
            return fake;
        }

        public static Fake Calls(object fake) => (Fake)fake;

        protected override object Invoke(System.Reflection.MethodInfo method, object[] args)
        {
            var name = method.Name.StartsWith("get_") ? method.Name.Substring(4) : method.Name;
            calls.Add((name, args));
            var value = _values?.GetType().GetProperty(name)?.GetValue(_values);
            if (value is Delegate d)
                return d.DynamicInvoke(args);
            return value ?? (method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null);
        }
    }
}
