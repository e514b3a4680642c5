/*
 * Gives scene components the shared game model and boots it on Start. It waits for server
 * selection, initializes the model with the chosen server address, and then creates a new user or
 * starts a session, unless a profile is already loaded. GetModel throws until Start has passed the
 * server-selection step, so callers in earlier frames have to wait, for example through
 * WaitForInitialization.
 */
using System;
using System.Collections;
using Main;
using Model;
using Model.Impl;
using UI.Permanent;
using JetBrains.Annotations;
using UnityEngine;

namespace Components
{
    public class GameModelProvider : MonoBehaviour
    {
        private bool _readyForInitialize;
        public IGameModel GetModel()
        {
            InitializeIfNeeded();
            return Game.GetModel();
        }

        private void InitializeIfNeeded()
        {
            if (!_readyForInitialize)
                throw new InvalidOperationException("Url not initialized");

            var settings = GameSettings.GetGameSettings();

            // A selected server overrides the URI from the stored settings.
            if (AnimastersServerSelectService.isInitialized)
                settings.serverUri = AnimastersServerSelectService.serverUrl;

            Game.InitializeIfNeeded(settings);
        }

        public IEnumerator WaitForInitialization()
        {
            return Game.WaitForInitialization();
        }

        [UsedImplicitly]
        private IEnumerator Start()
        {
            yield return AnimastersServerSelectService.Initialize();
            
            _readyForInitialize = true;
            InitializeIfNeeded();

            var sessionAlreadyStarted = GetModel().profileController != null &&
                                        GetModel().profileController.profile != null;

            if (sessionAlreadyStarted)
                yield break;

            PermanentViewManager.instance.Init();

            if (!GetModel().userInfo.isUserCreated)
                yield return GetModel().CreateNewUser();
            else
                yield return GetModel().StartSession();
        }
    }
}
