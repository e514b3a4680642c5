using Tutorial.Base;
using Tutorial.Base.Conditions;

namespace Tutorial.Deck
{
    /// <summary>
    /// The player picks a deck in the deck-selection window.
    /// </summary>
    public class TriggerDeckSelected() : TutorialEventTrigger(TutorialEvents.DeckSelected);

    /// <summary>
    /// The current deck is opened for editing from the selection window.
    /// </summary>
    public class TriggerCurrentDeckSelected() : TutorialEventTrigger(TutorialEvents.CurrentDeckSelected);

    /// <summary>
    /// Met when the current deck's faction has cards newly added by a chest.
    /// </summary>
    public class DeckHasNewCard : ITutorialCondition
    {
        public bool IsMet()
        {
            var profileController = Main.Game.GetModel().profileController;
            var deck = profileController.deckController.GetCurrentDeck(profileController);
            return deck != null && profileController.collectionInfo.GetNewCount(deck.factionId) > 0;
        }
    }
}
