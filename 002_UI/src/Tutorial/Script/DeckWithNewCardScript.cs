/*
 * Registers one tutorial that starts when the OpenChest window closes and leads the player to edit
 * the current deck. It first highlights the deck select button until DeckSelection is open or
 * already open. It then highlights the edit-current-deck button until TriggerCurrentDeckSelected
 * fires. Its extra condition needs four checks together: the M3 window check, the main lobby tab,
 * ThreeBattlesComplete and DeckHasNewCard.
 */
using Model;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Conditions;
using Tutorial.Deck;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3;
using UI.Lobby;

namespace Tutorial.Script
{
    public class DeckWithNewCardScript
    {
        /// <summary>
        /// Template name and completion key, public for outside reference.
        /// </summary>
        public const string TUTOR_NAME = "deckWithNewCard";

        private const string ARROW = "defaultArrow";
        private const string HINT = "defaultHint";

        public static void FillTutorial(TutorialSystem<IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(DeckWithNewCard);
        }

        #region Tutorial

        /// <summary>
        /// The first stage matches the opening of UrgeSelectAnotherDeck but uses the
        /// ET_TUTOR_DECK_MODIFY text. The hint is hidden after that stage, and the arrow and hint
        /// are freed at the end without a Hide step.
        /// </summary>
        private static readonly TutorialTemplate DeckWithNewCard = new TutorialTemplate(
            TUTOR_NAME,
            new TriggerWindowClosed(EWindowType.OpenChest),
            new ScenarioBuilder()
            .ActivateClickBlocker()
            .WaitForSeconds(0.5f)
            .AllocateArrow(ARROW)
            .ActivateBlackout()
            .StartHighlight("tutor.deckSelect.button")
            .WaitForSeconds(0.5f)
            .ShowArrow(ARROW, "tutor.deckSelect.arrow", 180)
            .AllocateHint(HINT)
            .SetHintTextAndShow(HINT, "ET_TUTOR_DECK_MODIFY")
            .ShowHint(HINT, "tutor.deckSelect.hint")
            .WaitForTrigger(new TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType.DeckSelection))
            .StopHighlight("tutor.deckSelect.button")
            .HideArrow(ARROW)
            .HideHint(HINT)
            .DeactivateBlackout()
            .WaitForSeconds(0.5f)
            .ActivateBlackout()
            .StartHighlight("editCurrentDeck.targetButton")
            .ShowArrow(ARROW, "editCurrentDeck.targetButton", 130)
            .WaitForTrigger(new TriggerCurrentDeckSelected())
            .StopHighlight("editCurrentDeck.targetButton")
            .DeactivateBlackout()
            .FreeArrow(ARROW)
            .FreeHint(HINT)
            .WaitForSeconds(0.5f)
            .DeactivateClickBlocker()
            .MarkAsCompletedTutorial(TUTOR_NAME))
            {
                // All four checks are combined through AllConditionsAreMet, so the tab must be
                // MainLobby and the deck must hold a new card on top of the window and battle
                // checks.
                additionalCondition = new AllConditionsAreMet(
                    ConflictsWithM3Windows.AllWindowsExcept(),
                    new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.MainLobby),
                    new ThreeBattlesComplete(),
                    new DeckHasNewCard()),
                isFirstStageTutorial = false
            };

        #endregion
    }
}
