using System;
using Model.Profile;
using NorleTia.WinSystem;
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
            this.deckInfo = deckInfo;
            this.selectToEdit = selectToEdit;
        }

        public UserDeckInfo deckInfo { get; }
        public bool selectToEdit { get; }
    }

    /// <summary>
    /// The lobby's current-deck button; it calls back with a deck id.
    /// </summary>
    public class DeckSelectionButton : MonoBehaviour
    {
        public void SetData(IUserDeck deck, Action<int> onClick, Action onAction)
        {
            throw new NotImplementedException("lobby");
        }

        public void SetCustomCallback(Action<int> onClick)
        {
            throw new NotImplementedException("lobby");
        }

        /// <summary>
        /// False hides the deck description.
        /// </summary>
        public void SetMode(bool isAvailable)
        {
            throw new NotImplementedException("lobby");
        }
    }
}
