using System;
using System.Collections;
using Model;
using Model.Impl;
using Networking;
using NorleTia;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Main
{
    /// <summary>
    /// Owns the one game model: makes it, waits for it, restarts it.
    /// </summary>
    public static class Game
    {
        private static GameModel _model;

        public static IGameModel GetModel()
        {
            return _model;
        }

        /// <summary>
        /// Makes the model and starts its initialization when there is none; otherwise the settings are ignored.
        /// </summary>
        public static void InitializeIfNeeded(GameSettingsInfo settings)
        {
            if (_model == null)
                Create(settings);
        }

        /// <summary>
        /// Waits until a model exists and is initialized.
        /// </summary>
        public static IEnumerator WaitForInitialization()
        {
            while (_model == null || !_model.isInitialized)
                yield return null;
        }

        /// <summary>
        /// Replaces any model with one made from these settings and goes to the start scene.
        /// </summary>
        public static void StartGame(GameSettingsInfo settings)
        {
            DisposeModel();
            Create(settings);
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Disposes the model and starts again from the start scene.
        /// </summary>
        public static void RestartGame()
        {
            DisposeModel();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Stops the running lesson and hides the tutorial view for good.
        /// </summary>
        public static void ShutdownTutorial()
        {
            _model?.tutorialSystem?.Shutdown();
        }

        /// <summary>
        /// Raises a named tutorial event, as WhenTutorialEvent waits for.
        /// </summary>
        public static void TriggerTutorialEvent(string eventName)
        {
            Tutorial.Base.TutorialEvents.Raise(Tutorial.Base.TutorialEvents.Named, eventName);
        }

        public static string GetVersion()
        {
            return Resources.Load<GameSettings>("GameSettings").GetVersion();
        }

        /// <summary>
        /// The version as the number the server compares: 1.2.3 gives 10203.
        /// </summary>
        public static int GetVersionInt()
        {
            var version = new Version(GetVersion());
            return version.Major * 10000 + version.Minor * 100 + Math.Max(version.Build, 0);
        }

        public static string GetPlatform()
        {
            return Platform.os;
        }

        private static void Create(GameSettingsInfo settings)
        {
            _model = new GameModel(settings);
            NetworkApplicationDelegates.instance.ApplicationQuitting += _model.ApplicationQuitting;
            NetworkApplicationDelegates.instance.ApplicationResumed += _model.ApplicationResumed;
            _model.StartInitialization();
        }

        private static void DisposeModel()
        {
            var model = _model;
            if (model == null)
                return;
            _model = null;
            NetworkApplicationDelegates.instance.ApplicationQuitting -= model.ApplicationQuitting;
            NetworkApplicationDelegates.instance.ApplicationResumed -= model.ApplicationResumed;
            model.Dispose();
        }
    }
}
