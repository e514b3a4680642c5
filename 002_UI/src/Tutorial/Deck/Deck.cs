using Tutorial.Base;
using Tutorial.Base.Conditions;

namespace Tutorial.Deck
{
    /// <summary>
    /// The player picks a deck in the deck-selection window.
    /// </summary>
    public class TriggerDeckSelected : IGameEventTriger
    {
    }

    /// <summary>
    /// The current deck is opened for editing from the selection window.
    /// </summary>
    public class TriggerCurrentDeckSelected : IGameEventTriger
    {
    }

    /// <summary>
    /// Met when the current deck holds a card newly added by a chest.
    /// </summary>
    public class DeckHasNewCard : ITutorialCondition
    {
    }
}
