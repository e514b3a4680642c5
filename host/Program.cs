using System;
using System.Globalization;
using System.IO;
using Components;
using Components.Loading;
using Model.Impl;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The game's start. It plays the engine's part: starts the game-server stand-in on a free loopback port, points the
    /// GameSettings asset at it, builds the first scene and runs frames until stopped or for the seconds given.
    /// </summary>
    public static class Program
    {
        public static readonly string[] scenes = { "Start", "MainMenu", "Battle" };

        public static void Main(string[] args)
        {
            var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : float.PositiveInfinity;
            var stop = false;
            Console.CancelKeyPress += (_, e) =>
            {
                e.Cancel = true;
                stop = true;
            };
            // The server stand-in keeps its users in memory only, so each run is a new player with a data folder of its own.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-host", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Application.persistentDataPath);
            using var server = GameServer.Server.Start(0);
            UseServer(server);
            SetUpScenes();
            SceneManager.LoadScene(0);
            var scene = "";
            Engine.RunUntil(() =>
            {
                if (SceneManager.GetActiveScene().name != scene)
                {
                    scene = SceneManager.GetActiveScene().name;
                    Console.WriteLine("[host] scene " + scene + (scene == "MainMenu" ? ": the main menu is up" : ""));
                }
                return stop;
            }, seconds);
            Engine.Quit();
        }

        public static void UseServer(GameServer.Server server)
        {
            var settings = Resources.Load<GameSettings>("GameSettings");
            settings.ServerUrlDebug = settings.ServerUrlRelease = server.url.ToString();
            settings.AbmSettings.url = server.httpUrl + "bundles/";
        }

        /// <summary>
        /// Registers the scenes: the first one here, the others in Scenes.
        /// </summary>
        public static void SetUpScenes()
        {
            Engine.buildScenes = scenes;
            Engine.RegisterScene(scenes[0], BuildFirstScene);
            Engine.RegisterScene(scenes[1], Scenes.MainMenu);
            Engine.RegisterScene(scenes[2], Scenes.Battle);
        }

        private static void BuildFirstScene()
        {
            var go = new GameObject("Start");
            var provider = go.AddComponent<GameModelProvider>();
            go.AddComponent<SilentBundleLoader>().Model = provider;
            go.AddComponent<ChooseScene>().Model = provider;
            go.AddComponent<BeginCrossfadeOnLoadScene>();
            go.AddComponent<EndCrossfade>();
        }
    }
}
