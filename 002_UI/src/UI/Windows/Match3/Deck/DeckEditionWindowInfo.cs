using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Main;
using Model.Profile;
using NorleTia.WinSystem;
using Tutorial.Base;
using Tutorial.DeckEditionTutorial;
using UI.Windows.Match3.Wnd.CardCraft;
using UnityEngine;
using User;

namespace UI.Windows.Match3.Deck
{
    /// <summary>
    /// The deck editor: isNew creates a deck, deckId edits that deck, isEdit with no id edits the current deck.
    /// </summary>
    public class DeckEditionWindowInfo : WindowInfo<DeckEditionWindow>
    {
        public DeckEditionWindowInfo(UserDeckInfo userDeckInfo, bool? isNew = null, int deckId = 0, bool isEdit = false)
            : base((M3WindowType)EWindowType.DeckEdition)
        {
            this.userDeckInfo = userDeckInfo;
            this.isNew = isNew == true;
            this.deckId = deckId;
            this.isEdit = isEdit;
        }

        public UserDeckInfo userDeckInfo { get; }
        public bool isNew { get; }
        public int deckId { get; }
        public bool isEdit { get; }
    }

    /// <summary>
    /// The deck's cards, and the cards of its faction to put in; a new deck takes the faction of its first card, and while
    /// it has none every card is offered. A tap takes a deck card out or puts a card in, a long tap shows the card; saving
    /// stores the deck on the server, a new one as a new deck there.
    /// </summary>
    public class DeckEditionWindow : Window<DeckEditionWindowInfo>
    {
        private readonly List<int> _units = new List<int>();
        private readonly List<DeckEditionCard> _deckCards = new List<DeckEditionCard>();
        private readonly List<DeckEditionCard> _cardsToAdd = new List<DeckEditionCard>();
        private IUserDeck _deck;

        private int factionId
        {
            get
            {
                if (_deck != null)
                {
                    return _deck.factionId;
                }
                return _units.Count > 0 ? Game.GetModel().catalog.GetUnitById(_units[0]).factionId : 0;
            }
        }

        private void Awake()
        {
            WindowParts.Button(transform, "close", Close);
            TutorialObject.AddChildren(transform, "tutor.deckEdit.deckCardArrow", "tutor.deckEdit.deckCardHint",
                "tutor.deckEdit.deckInfoHint", "tutor.deckEdit.cardWindowHint", "tutor.deckEdit.cardWindowArrow",
                "tutor.deckEdit.cardWindowCloseArrow", "tutor.deckEdit.deckSaveArrow");
            TutorialObject.Mark(WindowParts.Button(transform, "save", Save), "tutor.deckEdit.deckSaveButton");
            var profileController = Game.GetModel().profileController;
            var deckId = info.deckId != 0 || !info.isEdit ? info.deckId : profileController.profile.currentDeckId;
            _deck = info.isNew ? null : profileController.deckController.GetDeckById(deckId);
            if (_deck != null)
            {
                _units.AddRange(_deck.units);
            }
            Show();
            TutorialEvents.Raise(TutorialEvents.DeckEditionStarted, info);
        }

        public void Tap(DeckEditionCard card, bool longTap)
        {
            if (!DeckEditionModeTutorial.AcceptsTap(card.gameObject, longTap))
            {
                return;
            }
            var collection = Game.GetModel().profileController.collectionInfo;
            if (longTap)
            {
                WndCardCraft.Show(new WndCardCraftInfo
                {
                    unitId = card.unitId,
                    userCollectionInfo = collection,
                    userDeckInfo = info.userDeckInfo,
                    onCraftComplete = collection.UpdateCollectionInfo
                });
                return;
            }
            if (card.inDeck)
            {
                _units.RemoveAt(_deckCards.IndexOf(card));
                TutorialEvents.Raise(TutorialEvents.DeckCardRemoved, card.unitId);
            }
            else
            {
                _units.Add(card.unitId);
                TutorialEvents.Raise(TutorialEvents.DeckCardAdded, card.unitId);
            }
            Show();
        }

        /// <summary>
        /// The green mark: the server stores the deck, then pushes the decks and the profile.
        /// </summary>
        public void Save()
        {
            var id = _deck == null ? 0 : _deck.id;
            Game.GetModel().communicator.Send("user.deck.save", new {id, factionId, units = _units});
            Close();
        }

        private void Show()
        {
            var faction = factionId;
            var cardsToAdd = Game.GetModel().catalog.units.Where(x => faction == 0 || x.factionId == faction).Select(x => x.id);
            Fill(_deckCards, _units, true, "deckEditionMode.firstCardInDeck");
            Fill(_cardsToAdd, cardsToAdd.ToList(), false, "deckEditionMode.firstCardToAdd");
        }

        /// <summary>
        /// Card objects are kept and reused, the first one standing for the name.
        /// </summary>
        private void Fill(List<DeckEditionCard> cards, List<int> units, bool inDeck, string firstName)
        {
            while (cards.Count < units.Count)
            {
                var card = new GameObject("card").AddComponent<DeckEditionCard>();
                card.transform.parent = transform;
                card.window = this;
                card.inDeck = inDeck;
                if (cards.Count == 0)
                {
                    TutorialObject.Mark(card.gameObject, firstName);
                }
                cards.Add(card);
            }
            for (var i = 0; i < cards.Count; i++)
            {
                cards[i].unitId = i < units.Count ? units[i] : 0;
                cards[i].gameObject.SetActive(i < units.Count);
            }
        }
    }

    /// <summary>
    /// A card of the deck or one to put in it. A press held LONG_TAP_SECONDS or more is a long tap when the finger lifts, and
    /// the click of that release is no tap.
    /// </summary>
    public class DeckEditionCard : MonoBehaviour
    {
        private const float LONG_TAP_SECONDS = 0.5f;

        public DeckEditionWindow window;
        public bool inDeck;
        public int unitId;
        private float _pressedAt;
        private bool _longTapped;

        [UsedImplicitly]
        private void OnPress(bool pressed)
        {
            if (pressed)
            {
                _pressedAt = Time.unscaledTime;
            }
            else
            {
                _longTapped = Time.unscaledTime - _pressedAt >= LONG_TAP_SECONDS;
                if (_longTapped)
                {
                    OnLongTap();
                }
            }
        }

        [UsedImplicitly]
        public void OnClick()
        {
            if (!_longTapped)
            {
                window.Tap(this, false);
            }
            _longTapped = false;
        }

        public void OnLongTap()
        {
            window.Tap(this, true);
        }
    }
}
