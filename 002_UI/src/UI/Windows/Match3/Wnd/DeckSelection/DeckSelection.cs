using System;
using System.Linq;
using JetBrains.Annotations;
using Main;
using Model.Profile;
using NorleTia.WinSystem;
using Tutorial.Base;
using UI.Common;
using UI.Windows.Match3.Deck;
using User;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.DeckSelection
{
    /// <summary>
    /// The deck list; with selectToEdit the picked deck is edited, otherwise it becomes the current deck.
    /// </summary>
    public class DeckSelectionWindowInfo : WindowInfo<DeckSelectionWindow>
    {
        public DeckSelectionWindowInfo(UserDeckInfo deckInfo, bool selectToEdit) : base((M3WindowType)EWindowType.DeckSelection)
        {
            this.deckInfo = deckInfo;
            this.selectToEdit = selectToEdit;
        }

        public UserDeckInfo deckInfo { get; }
        public bool selectToEdit { get; }
    }

    /// <summary>
    /// A button for each of the user's decks, and one to edit the current deck. The lessons' deck to pick is the first
    /// other than the current one, or the current one when it is the only one.
    /// </summary>
    public class DeckSelectionWindow : Window<DeckSelectionWindowInfo>
    {
        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            var profileController = Game.GetModel().profileController;
            var decks = profileController.deckController.decks;
            var target = decks.OrderBy(x => x.id == profileController.profile.currentDeckId).FirstOrDefault();
            foreach (var deck in decks)
            {
                var button = new GameObject("deck").AddComponent<DeckSelectionButton>();
                button.transform.parent = transform;
                button.factionName = button.gameObject.AddComponent<UILabel>();
                button.SetData(deck, Select, null);
                if (deck == target)
                {
                    TutorialObject.Mark(button.gameObject, "selectDeck.targetButton");
                }
            }
            TutorialObject.Mark(WindowParts.Button(transform, "edit", EditCurrentDeck), "editCurrentDeck.targetButton");
        }

        /// <summary>
        /// Makes the deck the current one on the server, or with selectToEdit opens the editor on it.
        /// </summary>
        public void Select(int deckId)
        {
            Close();
            if (info.selectToEdit)
            {
                WinManager.instance.ShowWindow(new DeckEditionWindowInfo(info.deckInfo, deckId: deckId));
                return;
            }
            Game.GetModel().communicator.Send("user.deck.select", new {deckId});
            TutorialEvents.Raise(TutorialEvents.DeckSelected, deckId);
        }

        public void EditCurrentDeck()
        {
            Close();
            TutorialEvents.Raise(TutorialEvents.CurrentDeckSelected);
            WinManager.instance.ShowWindow(new DeckEditionWindowInfo(info.deckInfo, isEdit: true));
        }
    }

    /// <summary>
    /// The lobby's current-deck button; its description names the deck's faction, and a tap calls back with the deck id (0
    /// when it shows no deck).
    /// </summary>
    public class DeckSelectionButton : MonoBehaviour
    {
        public GameObject description;
        public UILabel factionName;

        private int _deckId;
        private Action<int> _onClick;

        public void SetData(IUserDeck deck, Action<int> onClick, Action onAction)
        {
            _deckId = deck.id;
            _onClick = onClick;
            factionName.text = Locale.GetText("ET_" + ViewConstants.GetFactionById(deck.factionId).ToString().ToUpperInvariant());
        }

        public void SetCustomCallback(Action<int> onClick)
        {
            _deckId = 0;
            _onClick = onClick;
        }

        /// <summary>
        /// False hides the deck description.
        /// </summary>
        public void SetMode(bool isAvailable)
        {
            description.SetActive(isAvailable);
        }

        [UsedImplicitly]
        public void OnClick()
        {
            _onClick(_deckId);
        }
    }
}
