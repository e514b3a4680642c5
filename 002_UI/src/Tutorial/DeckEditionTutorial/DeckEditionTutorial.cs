using System.Collections.Generic;
using System.Linq;
using NorleTia.WinSystem;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using UI.Windows.Match3.Deck;
using UnityEngine;

namespace Tutorial.DeckEditionTutorial
{
    /// <summary>
    /// While a deck card is highlighted, lets it accept only a short tap (add or remove) or only a long tap (card
    /// info); the other two restore normal input. AcceptsTap tells whether a tap on a card is to be acted on.
    /// </summary>
    public static class DeckEditionModeTutorial
    {
        private static readonly Dictionary<GameObject, bool> _longTapOnly = new Dictionary<GameObject, bool>();

        public static bool AcceptsTap(GameObject card, bool longTap)
        {
            return !_longTapOnly.TryGetValue(card, out var longTapOnly) || longTapOnly == longTap;
        }

        public static void EnableShortTapTutorialModeForCard(TutorialObject card)
        {
            _longTapOnly[card.gameObject] = false;
        }

        public static void EnableLongTapTutorialModeForCard(TutorialObject card)
        {
            _longTapOnly[card.gameObject] = true;
        }

        public static void DisableInfoTutorialModeForCard(TutorialObject card)
        {
            _longTapOnly.Remove(card.gameObject);
        }

        public static void OnHighlightFinished(TutorialObject card)
        {
            _longTapOnly.Remove(card.gameObject);
        }
    }

    /// <summary>
    /// Met when the open deck-edition window is in new-deck mode (true) or editing mode (false).
    /// </summary>
    public class DeckCreationModeCondition(bool isCreation) : ITutorialCondition
    {
        public bool IsMet() => DeckEdition.window != null && DeckEdition.window.isNew == isCreation;
    }

    public class FirstCardRemovedTrigger() : TutorialEventTrigger(TutorialEvents.DeckCardRemoved);

    public class CardAddedTrigger() : TutorialEventTrigger(TutorialEvents.DeckCardAdded);

    /// <summary>
    /// Holds once TutorialEvents.DeckEditionStarted has been raised with the open deck edition window's info.
    /// </summary>
    public class TriggerDeckEditionStarted() : TutorialStateTrigger(() =>
        DeckEdition.window != null &&
        ReferenceEquals(DeckEdition.window, TutorialEvents.Last(TutorialEvents.DeckEditionStarted)));

    internal static class DeckEdition
    {
        public static DeckEditionWindowInfo window
        {
            get
            {
                return WinManager.instance.windows.Select(x => x.info).OfType<DeckEditionWindowInfo>().LastOrDefault();
            }
        }
    }
}
