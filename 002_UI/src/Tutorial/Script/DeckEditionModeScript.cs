/*
 * Defines two guided scenarios for the deck edition window and registers both with the tutorial
 * system through FillTutorial. Both start on the same trigger, the DeckEdition window opening, and
 * both record completion under TUTOR_NAME; what separates them is the flag they pass to
 * DeckCreationModeCondition. Each scenario is a ScenarioBuilder chain whose steps run in the order
 * written. One arrow slot and one hint slot are allocated near the start and moved between target
 * keys, each Show being followed by a Hide before the next move. At the end the slots are freed,
 * the click blocker is lifted and the tutorial is marked complete.
 */
using Model;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Conditions;
using Tutorial.Deck;
using Tutorial.DeckEditionTutorial;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3;

namespace Tutorial.Script
{
    /// <summary>
    /// Has no instance members; all of its data is static templates and constants.
    /// </summary>
    public class DeckEditionModeScript
    {
        /// <summary>
        /// Both templates are registered under this name and both end with
        /// MarkAsCompletedTutorial(TUTOR_NAME). Finishing either one therefore records the same
        /// completion.
        /// </summary>
        public const string TUTOR_NAME = "deckEditionModeTutorial";

        /// <summary>
        /// Target keys for the card details window stage: the arrow at the close control, the arrow
        /// at the info area and the hint position.
        /// </summary>
        private const string CARD_WINDOW_INFO_CLOSE = "tutor.deckEdit.cardWindowCloseArrow";
        private const string CARD_WINDOW_INFO_ARROW = "tutor.deckEdit.cardWindowArrow";
        private const string CARD_WINDOW_INFO_HINT = "tutor.deckEdit.cardWindowHint";

        /// <summary>
        /// The save stage keeps the arrow target and the highlighted button under separate keys.
        /// Only DeckEdition has this stage.
        /// </summary>
        private const string CARD_DECK_SAVE_ARROW = "tutor.deckEdit.deckSaveArrow";
        private const string DECK_SAVE_BUTTON = "tutor.deckEdit.deckSaveButton";

        /// <summary>
        /// Target keys for the remove-a-card stage and for an arrow at the card to add.
        /// </summary>
        private const string DECK_EDITION_ARROW = "tutor.deckEdit.deckCardArrow";
        private const string DECK_EDITION_HINT = "tutor.deckEdit.deckCardHint";
        private const string CARD_TO_ADD_ARROW = "tutor.deckEdit.cardToAddArrow";

        /// <summary>
        /// Hint position shared by most hint steps in DeckEdition, and by the close-window step in
        /// DeckCreation.
        /// </summary>
        private const string DECK_INFO_HINT = "tutor.deckEdit.deckInfoHint";

        /// <summary>
        /// Slot names for the single arrow and single hint that each scenario allocates, moves and
        /// frees. DeckSelectAndBattleButton and DeckWithNewCardScript use the same names.
        /// </summary>
        private const string ARROW = "defaultArrow";
        private const string HINT = "defaultHint";

        /// <summary>
        /// Registers DeckEdition before DeckCreation. Both are built from the same name and
        /// trigger, so the DeckCreationModeCondition flag (false here, true there) is the only
        /// field set differently.
        /// </summary>
        public static void FillTutorial(TutorialSystem<IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(DeckEdition);
            tutorialSystem.RegisterTutorial(DeckCreation);
        }

        #region Tutorial

        /// <summary>
        /// Flow with the false flag. The player removes the first deck card, then long-taps the
        /// first card to add until CollectionCardCraft opens. Two any-click steps follow over that
        /// window, and the second one closes it. The player then taps the same card until
        /// CardAddedTrigger fires, and last the save button stays highlighted until the DeckEdition
        /// window closes. Each StartHighlight passes a short-tap or long-tap callback matching the
        /// gesture its step waits for, and each StopHighlight passes a cleanup callback.
        /// </summary>
        private static readonly TutorialTemplate DeckEdition = new TutorialTemplate(
            TUTOR_NAME,
            new TriggerWindowOpened(EWindowType.DeckEdition),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                .AllocateArrow(ARROW)
                .ActivateBlackout()
                .ActivateClickBlocker()
                .StartHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, DECK_EDITION_ARROW, -45, 0.05f)
                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_EDIT1")
                .ShowHint(HINT, DECK_EDITION_HINT)
                .WaitForTrigger(new FirstCardRemovedTrigger())
                .StopHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.OnHighlightFinished)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableLongTapTutorialModeForCard)
                .WaitForSeconds(0.5f)
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_LONG_TAP")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft))
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_INFO")
                .ShowHint(HINT, CARD_WINDOW_INFO_HINT)
                .ShowArrow(ARROW, CARD_WINDOW_INFO_ARROW, -145f)
                .WaitForTrigger(new TriggerAnyClick())
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_CLOSE")
                .ShowHint(HINT, DECK_INFO_HINT)
                .ShowArrow(ARROW, CARD_WINDOW_INFO_CLOSE, -145f)
                .WaitForTrigger(new TriggerAnyClick(), "anyKlickToClose", () =>
                {
                    // A click anywhere closes the card craft window here, so the player cannot end
                    // up with the details window still covering the deck list. The enum is cast
                    // because the window manager takes its own WindowType, reached through
                    // M3WindowType.
                    Singleton<NorleTia.WinSystem.WinManager>.instance.CloseWindow(
                    (M3WindowType)EWindowType.CollectionCardCraft);
                })
                .HideArrow(ARROW)
                .HideHint(HINT)
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
                .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_TAP_TO_ADD")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForSeconds(0.5f)
                .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
                .WaitForTrigger(new CardAddedTrigger())
                .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .WaitForSeconds(0.5f)
                .ActivateBlackout()
                .WaitForSeconds(0.5f)
                .StartHighlight(DECK_SAVE_BUTTON)
                .ShowArrow(ARROW, CARD_DECK_SAVE_ARROW, -45)
                .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_TO_SAVE_PRESS_GREEN_MARK")
                .ShowHint(HINT, DECK_INFO_HINT)
                .WaitForTrigger(new TriggerWindowClosed(EWindowType.DeckEdition))
                .StopHighlight(DECK_SAVE_BUTTON)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .DeactivateBlackout()
                .FreeArrow(ARROW)
                .FreeHint(HINT)
                .WaitForSeconds(0.5f)
                .DeactivateClickBlocker()
                .MarkAsCompletedTutorial(TUTOR_NAME))
            {
                // Extra condition attached next to the window trigger, with false where
                // DeckCreation passes true. isFirstStageTutorial is false in both templates.
                additionalCondition = new DeckCreationModeCondition(false),
                isFirstStageTutorial = false
            };

        /// <summary>
        /// Same name and window trigger as DeckEdition, but the chain first waits for
        /// TriggerDeckEditionStarted. It teaches adding before removing: long tap to open the card
        /// window, close it, tap to add. Removing the first deck card comes last, and there is no
        /// save stage, so completion is recorded right after the removal.
        /// </summary>
        private static readonly TutorialTemplate DeckCreation = new TutorialTemplate(
            TUTOR_NAME,
            new TriggerWindowOpened(EWindowType.DeckEdition),
            new ScenarioBuilder()
            .WaitForTrigger(new TriggerDeckEditionStarted())
            .ActivateClickBlocker()
            .WaitForSeconds(0.5f)
            .AllocateArrow(ARROW)
            .AllocateHint(HINT)
            .ActivateBlackout()
            .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableLongTapTutorialModeForCard)
            .WaitForSeconds(0.5f)
            .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_LONG_TAP")
            .ShowHint(HINT, CARD_WINDOW_INFO_HINT)
            .WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft))
            .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
            .HideArrow(ARROW)
            .HideHint(HINT)
            .DeactivateBlackout()
            .WaitForSeconds(0.5f)
            .WaitForSeconds(0.5f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_INFO")
            .ShowHint(HINT, CARD_WINDOW_INFO_HINT)
            .ShowArrow(ARROW, CARD_WINDOW_INFO_ARROW, -145f)
            .WaitForTrigger(new TriggerAnyClick())
            .HideArrow(ARROW)
            .HideHint(HINT)
            .WaitForSeconds(0.5f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_WINDOW_CLOSE")
            .ShowHint(HINT, DECK_INFO_HINT)
            .ShowArrow(ARROW, CARD_WINDOW_INFO_CLOSE, -145f)
            .WaitForTrigger(new TriggerAnyClick(), "clickForCloseCardWindow", () =>
            {
                // Same close call as in DeckEdition, here attached to the step named
                // "clickForCloseCardWindow".
                Singleton<NorleTia.WinSystem.WinManager>.instance.CloseWindow(
                    (M3WindowType)EWindowType.CollectionCardCraft);
            })
            .HideArrow(ARROW)
            .HideHint(HINT)
            .WaitForSeconds(0.5f)
            .ActivateBlackout()
            .StartHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
            .WaitForSeconds(0.5f)
            .ShowArrow(ARROW, "deckEditionMode.firstCardToAdd", -45, -0.2f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_CARD_TAP_TO_ADD")
            .ShowHint(HINT, CARD_WINDOW_INFO_HINT)
            .WaitForTrigger(new CardAddedTrigger())
            .StopHighlight("deckEditionMode.firstCardToAdd", DeckEditionModeTutorial.DisableInfoTutorialModeForCard)
            .HideArrow(ARROW)
            .HideHint(HINT)
            .DeactivateBlackout()
            .WaitForSeconds(0.5f)
            .ActivateBlackout()
            .StartHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.EnableShortTapTutorialModeForCard)
            .WaitForSeconds(0.5f)
            .ShowArrow(ARROW, DECK_EDITION_ARROW, -45, -0.05f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_EDIT1")
            .ShowHint(HINT, DECK_EDITION_HINT)
            .WaitForTrigger(new FirstCardRemovedTrigger())
            .StopHighlight("deckEditionMode.firstCardInDeck", DeckEditionModeTutorial.OnHighlightFinished)
            .HideArrow(ARROW)
            .HideHint(HINT)
            .DeactivateBlackout()
            .FreeArrow(ARROW)
            .FreeHint(HINT)
            .WaitForSeconds(0.5f)
            .DeactivateClickBlocker()
            .MarkAsCompletedTutorial(TUTOR_NAME))
            {
                // Set to true, the opposite of the flag given to DeckEdition.
                additionalCondition = new DeckCreationModeCondition(true),
                isFirstStageTutorial = false
            };

        #endregion
    }
}
