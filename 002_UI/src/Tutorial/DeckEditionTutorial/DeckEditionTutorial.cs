using System;
using Tutorial.Base;
using Tutorial.Base.Conditions;

namespace Tutorial.DeckEditionTutorial
{
    /// <summary>
    /// While a deck card is highlighted, lets it accept only a short tap (add or remove) or only a long tap (card
    /// info); the other two restore normal input.
    /// </summary>
    public static class DeckEditionModeTutorial
    {
        public static void EnableShortTapTutorialModeForCard(TutorialObject card)
        {
            throw new NotImplementedException("tutorial");
        }

        public static void EnableLongTapTutorialModeForCard(TutorialObject card)
        {
            throw new NotImplementedException("tutorial");
        }

        public static void DisableInfoTutorialModeForCard(TutorialObject card)
        {
            throw new NotImplementedException("tutorial");
        }

        public static void OnHighlightFinished(TutorialObject card)
        {
            throw new NotImplementedException("tutorial");
        }
    }

    /// <summary>
    /// Met when the open deck-edition window is in new-deck mode (true) or editing mode (false).
    /// </summary>
    public class DeckCreationModeCondition(bool isCreation) : ITutorialCondition
    {
        public bool isCreation { get; } = isCreation;
    }

    public class FirstCardRemovedTrigger : IGameEventTriger
    {
    }

    public class CardAddedTrigger : IGameEventTriger
    {
    }

    /// <summary>
    /// Holds once the deck edition window has finished starting.
    /// </summary>
    public class TriggerDeckEditionStarted : IGameEventTriger
    {
    }
}
