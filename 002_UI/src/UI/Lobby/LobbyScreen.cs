/*
 * Drives the lobby pager: Start waits for the model, catalog and profile to be ready, then wires
 * the deck info, collection pages, profile, deck and event subscriptions and the center-on-child
 * component. Centering a page raises OnCenter, which maps the centered transform to a screen
 * state, and each state assignment fires OnScreenStateChanged and the tutorial tab event. Button
 * handlers open windows; the two deck-editing paths show a wait window and subscribe a one-shot
 * handler that runs when UserDeckInfo reports an update. Most handlers read fields that are set
 * only by Start, so they need Start to have reached its end.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Audio;
using NorleTia.WinSystem;
using Components;
using JetBrains.Annotations;
using M3;
using Model;
using Model.Events;
using Model.Impl.EventSystemEvents;
using Model.Profile;
using UI.Collection;
using UI.Common;
using UI.Helpers;
using UI.Puzzles;
using UI.Windows.Match3.Deck;
using UI.Windows.Match3.Wnd.ArenasInfo;
using UI.Windows.Match3.Wnd.DeckSelection;
using UI.Windows.Match3.Wnd.InGameMenu;
using UI.Windows.Match3.Wnd.NewArena;
using UI.Windows.Match3.Wnd.RateUs;
using UI.Windows.Match3.Wnd.Wait;
using UnityEngine;
using User;

namespace UI.Lobby
{
    public class LobbyScreen : MonoBehaviour
    {
        /// <summary>
        /// Chosen by OnCenter from which transform was centered; Undefined covers any other
        /// centered object.
        /// </summary>
        public enum CurrentScreenState { Undefined, MainLobby, Collection, Bank }

        [SerializeField] protected UILabel currentArenaName;
        [SerializeField] protected CupsProgressView progressView;
        [SerializeField] protected GameObject createDeckButton;
        [SerializeField] protected DeckSelectionButton deckButton;
        [SerializeField] protected ArenaViewInitializer arenaViewInitializer;
        [SerializeField] protected CollectionSelectButtons collectionSelectButtons;

        public GameModelProvider modelProvider;
        public CollectionItemsPagesController collectionsController;
        public CollectionWindow collectionWindow;
        public CGDragScrollView mainScrollDragger;
        public Transform bankTransform;
        public Transform lobbyTransform;
        public Transform collectionsTransform;
        public UICenterOnChild centerComponent;

        /// <summary>
        /// Assigned at the very start of Start, before any waiting, and read only by
        /// ScrollToBankStatic.
        /// </summary>
        private static LobbyScreen _lobbyInstance;

        private Model.IGameModel _model;
        private Model.ICatalog _catalog;
        private IUserProfile _profile;
        private UserDeckInfo _userDeckInfo;
        /// <summary>
        /// Returned by WaitWindow.Show and fired by the edit handlers once the deck info update
        /// arrives.
        /// </summary>
        private Action _decksLoadedCallback;
        private IEventManager _eventManager;
        private IUserDeckController _deckController;
        private CurrentScreenState _currentScreenState;
        /// <summary>
        /// Becomes true at the end of Start; until then OnCenter changes state without playing the
        /// swipe sound.
        /// </summary>
        private bool _initComplete;

        public CurrentScreenState currentScreenState
        {
            get { return _currentScreenState; }

            // Every assignment fires OnScreenStateChanged and the tutorials' lobby tab event, even when the value is
            // unchanged.
            private set
            {
                _currentScreenState = value;
                this.OnScreenStateChanged.Fire();
                Tutorial.Base.TutorialEvents.Raise(Tutorial.Base.TutorialEvents.LobbyTab, this);
            }
        }

        public event Action OnScreenStateChanged;
        public static event Action OnLobbyScreenStarted;

        [UsedImplicitly]
        public void ShowInGameMenu()
        {
            // Uses _model, which stays null until Start has waited for the model provider.
            var winInfo = new InGameMenuWindowInfo(_model);
            Windows.Match3.Wnd.InGameMenu.InGameMenuWindow.Show(winInfo);
        }

        [UsedImplicitly]
        public void ShowArenasInfo()
        {
            // Takes the catalog straight from the provider but the profile from the field that
            // Start fills.
            var winInfo = new ArenasWindowInfo(modelProvider.GetModel().catalog, _profile);
            WinManager.instance.ShowWindow(winInfo);
        }

        [UsedImplicitly]
        public void GoToDecksScene()
        {
            _decksLoadedCallback = WaitWindow.Show();
            // The handler is subscribed before the update is requested, so it still runs if the
            // update is raised during UpdateDeckInfo.
            _userDeckInfo.OnUpdate += EditDeckHandler;
            _userDeckInfo.UpdateDeckInfo();

            // These handlers are also added in Start; removing them first keeps one subscription,
            // so OnCenter runs once per centering.
            centerComponent.onCenter -= OnCenter;
            centerComponent.onCenter += OnCenter;
            centerComponent.onFinished -= OnSwipeFinished;
            centerComponent.onFinished += OnSwipeFinished;
        }

        [UsedImplicitly]
        public void GoToDeckEdit()
        {
            _decksLoadedCallback = WaitWindow.Show();
            // Same wait-and-subscribe order as GoToDecksScene, but the handler picks which deck to
            // open.
            _userDeckInfo.OnUpdate += EditSpecifiedDeckHandler;
            _userDeckInfo.UpdateDeckInfo();
        }

        [UsedImplicitly]
        public void ShowTutorialsList()
        {
            var gameModel = modelProvider.GetModel();
            var catalog = gameModel.catalog;
            var profileController = gameModel.profileController;
            // Puzzle data is requested before the list window info is built from the same puzzle
            // controller.
            profileController.puzzleController.RequestData();

            var info = new PuzzleListWindowInfo(catalog.puzzlesCollection, profileController.puzzleController, catalog);

            Action openListWindowAction = () =>
            {
                WinManager.instance.ShowWindow(info);
            };

            // The window is not opened here; the opening action is passed to the puzzle tutorial,
            // which decides when to run it.
            Tutorial.PuzzleWindow.PuzzleTutorial.SyncWithTutorial(openListWindowAction);
            Tutorial.PuzzleWindow.PuzzleTutorial.ReportSolveWindowPended();
        }

        [UsedImplicitly]
        public void ScrollToBank()
        {
            // Centering raises onCenter, so OnCenter updates currentScreenState; the same holds
            // for the other two scroll methods.
            centerComponent.CenterOn(bankTransform);
        }

        [UsedImplicitly]
        public void ScrollToMainLobby()
        {
            centerComponent.CenterOn(lobbyTransform);
        }

        [UsedImplicitly]
        public void ScrollToCollections()
        {
            centerComponent.CenterOn(collectionsTransform);
        }

        /// <summary>
        /// Compares the centered object's transform with the three page transforms; centering
        /// collectionsTransform gives Collection and also refreshes the faction buttons.
        /// </summary>
        private void OnCenter(GameObject centeredObject)
        {
            CurrentScreenState newState;
            if (centeredObject.transform == bankTransform)
            {
                newState = CurrentScreenState.Bank;
            }
            else if (centeredObject.transform == lobbyTransform)
            {
                newState = CurrentScreenState.MainLobby;
            }
            else if (centeredObject.transform == collectionsTransform)
            {
                newState = CurrentScreenState.Collection;
                collectionSelectButtons.ShowCurrentFaction();
            }
            else
            {
                newState = CurrentScreenState.Undefined;
            }

            // The sound plays only on a real change after init, for example MainLobby to Bank, but
            // the assignment below runs every time and always fires the events.
            if (newState != currentScreenState && _initComplete)
            {
                M3AudioController.PlayEvent(EAudioEventTag.Swipe);
            }
            currentScreenState = newState;
        }

        /// <summary>
        /// Once the swipe settles on any page other than Collection, the collection selection
        /// buttons are reset.
        /// </summary>
        private void OnSwipeFinished()
        {
            if (currentScreenState != CurrentScreenState.Collection)
            {
                collectionSelectButtons.Reset();
            }
        }

        [UsedImplicitly]
        private IEnumerator Start()
        {
            _lobbyInstance = this;

            yield return modelProvider.WaitForInitialization();

            _model = modelProvider.GetModel();
            // Both loops poll once per frame and have no timeout.
            while (_model.catalog.isReady == false)
            {
                yield return new WaitForEndOfFrame();
            }

            while (_model.profileController.isReady == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // The deck info is created before the collection window and the edit handlers use it.
            _userDeckInfo = new UserDeckInfo();
            collectionWindow.Init(_userDeckInfo);
            collectionsController.OnPagedToFactionId += OnPagedToFraction;
            collectionSelectButtons.Init(collectionsController);

            _catalog = _model.catalog;
            _eventManager = _model.eventManager;
            _profile = _model.profileController.profile;
            _deckController = _model.profileController.deckController;
            // Must follow the assignments above, since SetArenaInfo and SetCurrentDeckInfo read
            // _catalog, _profile and _deckController.
            SetArenaInfo();
            SetCurrentDeckInfo();
            _profile.OnUserProfileUpdate += UpdateData;
            _deckController.OnDecksUpdate += SetCurrentDeckInfo;

            centerComponent.onCenter += OnCenter;
            centerComponent.onFinished += OnSwipeFinished;
            _eventManager.OnEventsChanged += UpdateEvents;

            OnLobbyScreenStarted.Fire();
            // Runs while _initComplete is still false, so reaching the main lobby at startup plays
            // no swipe sound.
            ScrollToMainLobby();

            // Called once directly so events that were already pending before the subscription get
            // their windows.
            UpdateEvents();
            _initComplete = true;
            // Silent reconnect is allowed only after the lobby has finished setting up.
            _model.SetAllowanceForSilentReconnect(true);
        }

        private void UpdateEvents()
        {
            // Both event types are checked on every call, so one call can open a new-arena window
            // and a rate-us window.
            var arenaEvent = _eventManager.GetEvent<Model.Impl.EventSystemEvents.NewArena>();
            var rateUsEvent = _eventManager.GetEvent<RateUsEvent>();

            if (arenaEvent != null)
            {
                ShowNewArenaWindow(arenaEvent.newArenaId, arenaEvent.id);
            }

            if (rateUsEvent != null)
            {
                WinManager.instance.ShowWindow(new RateUsWindowInfo(
                    _model.communicator,
                    rateUsEvent.id,
                    rateUsEvent.type,
                    rateUsEvent.stage));
            }
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            // These fields are set only at the end of Start; if the object is destroyed before
            // that, there is nothing to unsubscribe from.
            if (_profile == null)
                return;
            _profile.OnUserProfileUpdate -= UpdateData;
            _eventManager.OnEventsChanged -= UpdateEvents;
            _deckController.OnDecksUpdate -= SetCurrentDeckInfo;
            collectionsController.OnPagedToFactionId -= OnPagedToFraction;
        }

        /// <summary>
        /// The faction id is ignored; any page change just refreshes the main scroll dragger.
        /// </summary>
        private void OnPagedToFraction(int id)
        {
            mainScrollDragger.UpdateScrollMachinery();
        }

        /// <summary>
        /// The passed profile is ignored; both views are rebuilt from the stored _profile.
        /// </summary>
        private void UpdateData(IUserProfile userProfile)
        {
            SetArenaInfo();
            SetCurrentDeckInfo();
        }

        private void EditDeckHandler()
        {
            // One-shot: it unsubscribes first, so later deck info updates do not reopen the
            // editor.
            _userDeckInfo.OnUpdate -= EditDeckHandler;
            var winInfo = new DeckEditionWindowInfo(_userDeckInfo, isEdit: true);
            _decksLoadedCallback.Fire();
            WinManager.instance.ShowWindow(winInfo);
        }

        private void EditSpecifiedDeckHandler()
        {
            _userDeckInfo.OnUpdate -= EditSpecifiedDeckHandler;

            // A currentDeckId of 0 means no deck is selected and opens the editor for a new deck;
            // any other id opens that deck.
            var winInfo =
                (modelProvider.GetModel().profileController.profile.currentDeckId == 0
                    ? new DeckEditionWindowInfo(_userDeckInfo, isNew: true)
                    : new DeckEditionWindowInfo(_userDeckInfo, deckId: modelProvider.GetModel().profileController.profile.currentDeckId));

            _decksLoadedCallback.Fire();
            WinManager.instance.ShowWindow(winInfo);
        }

        private void SetArenaInfo()
        {
            // The next arena is looked up as arenaId + 1; for example, arena 3 with 450 cups,
            // arena 3 starting at 400 and arena 4 at 600 calls Set(450, 400, 600), and when arena
            // 4 does not exist the view shows the max level.
            var currentArena = _catalog.GetArenaById(_profile.arenaId);
            var nextArena = _catalog.GetArenaById(_profile.arenaId + 1);

            currentArenaName.text = ViewConstants.GetArenaName(currentArena.id);
            arenaViewInitializer.SetArenaId(_profile.arenaId);

            if (nextArena != null)
            {
                progressView.Set(_profile.cups, currentArena.cups, nextArena.cups);
            }
            else
            {
                progressView.SetMaxLevel(_profile.cups);
            }
        }

        private void SetCurrentDeckInfo()
        {
            // A null or empty deck list shows only the create button; otherwise the deck button is
            // shown and bound to the current deck when currentDeckId is non-zero and that deck
            // exists.
            if (_deckController.decks != null && _deckController.decks.Length > 0)
            {
                deckButton.gameObject.SetActive(true);
                createDeckButton.SetActive(false);

                if (_profile.currentDeckId != 0 && _deckController.GetDeckById(_profile.currentDeckId) != null)
                {
                    EnableDeckDesc(true);
                    deckButton.SetData(_deckController.GetDeckById(_profile.currentDeckId), ShowDecksSelectionWindow, null);
                }
                else
                {
                    // Without a valid current deck, the button only opens the selection window and
                    // its description mode is turned off.
                    deckButton.SetCustomCallback(ShowDecksSelectionWindow);
                    EnableDeckDesc(false);
                }
            }
            else
            {
                createDeckButton.SetActive(true);
                deckButton.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The deck id from the button is ignored; the selection window is built from the shared
        /// deck info.
        /// </summary>
        private void ShowDecksSelectionWindow(int deckId)
        {
            var winInfo = new DeckSelectionWindowInfo(_userDeckInfo, false);
            WinManager.instance.ShowWindow(winInfo);
        }

        private void EnableDeckDesc(bool isAvailable)
        {
            deckButton.SetMode(isAvailable);
        }

        private void ShowNewArenaWindow(int arenaId, int eventId)
        {
            // New colors are those of arenaId that the arena before it (arenaId - 1) lacks.
            var winInfo = new NewArenaWindowInfo(
                _catalog.GetArenaById(arenaId),
                _catalog,
                GetNewColors(_catalog.GetArenaById(arenaId), _catalog.GetArenaById(arenaId - 1)),
                _catalog.GetUnitsByArenaId(arenaId), _model.communicator, eventId);

            WinManager.instance.ShowWindow(winInfo);
        }

        /// <summary>
        /// Returns the colors of arena that are not in prevArena, in arena's order; for example,
        /// previous colors {A, B} and current {A, B, C} give {C}, and a null prevArena gives an
        /// empty array.
        /// </summary>
        private Colors[] GetNewColors(IArena arena, IArena prevArena)
        {
            var newColors = new List<Colors>();

            if (prevArena == null)
            {
                return newColors.ToArray();
            }

            foreach (var color in arena.fieldColors)
            {
                if (prevArena.fieldColors.Contains(color) == false)
                {
                    newColors.Add(color);
                }
            }

            return newColors.ToArray();
        }

        [UsedImplicitly]
        public void CreateNewDeck()
        {
            // Unlike GoToDeckEdit, this opens the editor at once without refreshing deck info or
            // showing a wait window.
            var winInfo = new DeckEditionWindowInfo(_userDeckInfo, isNew: true);
            WinManager.instance.ShowWindow(winInfo);
        }

        /// <summary>
        /// Does nothing until some LobbyScreen has begun its Start.
        /// </summary>
        public static void ScrollToBankStatic()
        {
            if (_lobbyInstance != null)
            {
                _lobbyInstance.ScrollToBank();
            }
        }
    }
}
