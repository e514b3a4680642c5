using System;
using JetBrains.Annotations;
using Model.Profile;
using NorleTia.WinSystem;
using UI.Common;
using User;
using UnityEngine;

namespace UI.Windows.Match3.Wnd.DeckSelection
{
    /// <summary>
    /// The deck list; with selectToEdit the picked deck is edited, otherwise it becomes the current deck.
    /// </summary>
    public class DeckSelectionWindowInfo : WindowInfo
    {
        public DeckSelectionWindowInfo(UserDeckInfo deckInfo, bool selectToEdit) : base((M3WindowType)EWindowType.DeckSelection)
        {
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
