using NorleTia.WinSystem;
using User;

namespace UI.Windows.Match3.Deck
{
    /// <summary>
    /// The deck editor: isNew creates a deck, deckId edits that deck, isEdit edits a deck the player picks.
    /// </summary>
    public class DeckEditionWindowInfo : WindowInfo
    {
        public DeckEditionWindowInfo(UserDeckInfo userDeckInfo, bool? isNew = null, int deckId = 0, bool isEdit = false)
            : base((M3WindowType)EWindowType.DeckEdition)
        {
            this.isNew = isNew == true;
        }

        public bool isNew { get; }
    }
}
