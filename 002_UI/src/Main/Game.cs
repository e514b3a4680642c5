using System;
using System.Collections;
using Model;
using Model.Impl;
using NorleTia;
using UnityEngine;

namespace Main
{
    /// <summary>
    /// Owns the one game model: makes it, waits for it, restarts it.
    /// </summary>
    public static class Game
    {
        public static IGameModel GetModel()
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Makes the model and starts its initialization when there is none; otherwise the settings are ignored.
        /// </summary>
        public static void InitializeIfNeeded(GameSettingsInfo settings)
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Waits until a model exists and is initialized.
        /// </summary>
        public static IEnumerator WaitForInitialization()
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Replaces any model with one made from these settings and goes to the start scene.
        /// </summary>
        public static void StartGame(GameSettingsInfo settings)
        {
            throw new NotImplementedException("runtime");
        }

        /// <summary>
        /// Disposes the model and starts again from the start scene.
        /// </summary>
        public static void RestartGame()
        {
            throw new NotImplementedException("runtime");
        }

        public static void ShutdownTutorial()
        {
            throw new NotImplementedException("tutorial");
        }

        public static void TriggerTutorialEvent(string eventName)
        {
            throw new NotImplementedException("tutorial");
        }

        public static string GetVersion()
        {
            return Resources.Load<GameSettings>("GameSettings").GetVersion();
        }

        /// <summary>
        /// The version as the number the server compares.
        /// </summary>
        public static int GetVersionInt()
        {
            throw new NotImplementedException("start-up");
        }

        public static string GetPlatform()
        {
            return Platform.os;
        }
    }
}
