/*
 * Starts matchmaking for a battle and leads the user into the battle scene. MakeRequest checks
 * decks first: with none it offers a default deck, and with a missing or incorrect current deck it
 * offers the deck editor. Only with a valid deck does it create a request, subscribe to its events
 * and open the looking-for-opponent window. That window receives LoadBattleScene, which sets the
 * battle view, unloads the main menu and raises OnBattleSceneReady. Acceptance, cancellation or
 * StopBattleRequest remove the subscriptions again.
 */
using System;
using System.Diagnostics;
using NorleTia.WinSystem;
using JetBrains.Annotations;
using Model;
using Model.Impl;
using Model.Profile;
using UI.Common;
using UI.Windows.Match3;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd;
using UI.Windows.Match3.Wnd.LookingForOpp;
using UI.Windows.Match3.Wnd.MessageBox;
using UI.Windows.Match3.Wnd.Wait;
using User;
using Debug = UnityEngine.Debug;

namespace Components.StartBattle
{
    public class BattleRequestor
    {
        public event Action OnBattleSceneReady;

        private readonly IGameModel _model;
        private Action _decksLoadedCallback;
        private UserDeckInfo _userDeckInfo;

        public BattleRequestor(IGameModel model)
        {
            _model = model;
            // Cancelling is allowed by default; setting canCancel to false makes StopBattleRequest
            // throw.
            canCancel = true;
        }

        public bool canCancel { get; set; }

        public void MakeRequest()
        {
            // Only one battle request may exist in the model at a time.
            if (_model.activeBattleRequest != null)
                throw new InvalidOperationException("Battle in progress");

            IUserDeckController ctrl = _model.profileController.deckController;

            // With no decks, the Yes button creates a default deck, and the request is not started
            // in this call.
            if (ctrl.decks == null || ctrl.decks.Length <= 0)
            {
                var buttons = new[]
                {
                    new MessageBoxButtonInfo {type = MessageBoxButtonType.Yes, onPressButton = ctrl.CreateDefaultDeck},
                    new MessageBoxButtonInfo {type = MessageBoxButtonType.No}
                };
                WndMessageBox.ShowLocalized("ET_NO_USER_DECKS", buttons);
                return;
            }

            IUserDeck deck = ctrl.GetCurrentDeck(_model.profileController);

            // A missing or incorrect current deck cannot start a battle; the green button leads to
            // the deck editor through TryFixBrokenDeck.
            if (deck == null || !deck.isCorrect)
            {
                var buttons = new[]
                {
                    new MessageBoxButtonInfo
                    {
                        type = MessageBoxButtonType.CustomGreen,
                        customButtonTitle = "ET_TO_DECK_EDIT",
                        onPressButton = TryFixBrokenDeck
                    },
                    new MessageBoxButtonInfo {type = MessageBoxButtonType.Close}
                };

                WndMessageBox.ShowLocalized("ET_BROKEN_DECK_WARNING", buttons);
                return;
            }

            IBattleRequest request = _model.CreateBattleRequest();
            // Subscribing before StartRequest means events raised during the start are handled
            // too.
            SubscribeOnEvents(request);
            request.StartRequest();
            ShowLookingForOpponentWindowInfo(_model);
        }

        public void StopBattleRequest()
        {
            if (!canCancel)
                throw new InvalidOperationException("This request cant be cancelled.");

            if (_model.activeBattleRequest == null)
                throw new InvalidOperationException("Request not started.");

            // Both steps read _model.activeBattleRequest, so they run before ClearBattleRequest.
            _model.activeBattleRequest.CancelRequest();
            UnsubscribeFromEvents(_model.activeBattleRequest);

            _model.ClearBattleRequest();
        }

        private void ShowLookingForOpponentWindowInfo(IGameModel modelLocal)
        {
            IUserDeck deck = modelLocal.profileController.deckController.GetCurrentDeck(modelLocal.profileController);
            EFaction factionId = EFaction.Unknown;

            if (deck != null)
                factionId = ViewConstants.GetFactionById(deck.factionId);


            WinManager.instance.ShowWindow(new LookingForOpponentWindowInfo(factionId, modelLocal.activeBattleRequest,
                this, LoadBattleScene));
        }

        private void TryFixBrokenDeck()
        {
            // Shows a wait window and keeps its close action until the new deck info reports an
            // update.
            _decksLoadedCallback = WaitWindow.Show();
            _userDeckInfo = new UserDeckInfo();
            _userDeckInfo.OnUpdate += EditDeckHandler;
        }

        private void EditDeckHandler()
        {
            // Unsubscribes at once, so only the first update opens the editor; a currentDeckId of
            // 0 uses the two-argument editor constructor, and any other id is passed to the
            // editor.
            _userDeckInfo.OnUpdate -= EditDeckHandler;
            DeckEditionWindowInfo wndInfo =
                _model.profileController.profile.currentDeckId == 0 ?
                    new DeckEditionWindowInfo(_userDeckInfo, true) :
                    new DeckEditionWindowInfo(_userDeckInfo, null, _model.profileController.profile.currentDeckId);

            // Closes the wait window before the editor appears.
            _decksLoadedCallback.Fire();
            WinManager.instance.ShowWindow(wndInfo);
        }

        private void SubscribeOnEvents(IBattleRequest request)
        {
            request.RequestAccepted += OnBattleRequestAccepted;
            request.RequestCancelled += OnBattleRequestCancelled;
        }

        private void UnsubscribeFromEvents(IBattleRequest request)
        {
            request.RequestAccepted -= OnBattleRequestAccepted;
            request.RequestCancelled -= OnBattleRequestCancelled;
            _model.profileController.deckController.OnDecksUpdate -= StartBattleRequestAfterDeckCreation;
        }

        private void StartBattleRequestAfterDeckCreation()
        {
            _model.profileController.deckController.OnDecksUpdate -= StartBattleRequestAfterDeckCreation;
            MakeRequest();
        }

        /// <summary>
        /// Cancellation and acceptance both end this requestor's interest, so its handlers are
        /// removed from the model's active request.
        /// </summary>
        private void OnBattleRequestCancelled()
        {
            UnsubscribeFromEvents(_model.activeBattleRequest);
        }

        private void OnBattleRequestAccepted(IActiveBattleInfo activeBattleInfo)
        {
            UnsubscribeFromEvents(_model.activeBattleRequest);
        }

        private void LoadBattleScene()
        {
            // First step of the scene chain: set the battle view, then HandleBattleSceneLoaded
            // unloads the main menu scene, then SceneReadyHandler raises OnBattleSceneReady.
            _model.viewController.SetView(GameViews.Battle, false, true, HandleBattleSceneLoaded);
        }

        private void HandleBattleSceneLoaded()
        {
            _model.viewController.SetSceneAndUnloadUnused(GameViews.Battle, GameViews.MainMenu, SceneReadyHandler);
        }

        private void SceneReadyHandler()
        {
            OnBattleSceneReady.Fire();
        }
    }
}
