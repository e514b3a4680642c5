/*
 * Registers two lobby prompts that both start when the view changes from GameViews.Undefined to
 * GameViews.MainMenu. Both carry the same additional condition:
 * ConflictsWithM3Windows.AllWindowsExcept() with no exceptions, combined through
 * AllConditionsAreMet with completion of "explainFirstChest.content". UrgeSelectAnotherDeck
 * highlights the deck select button until DeckSelection is open, then highlights a deck entry
 * until a deck is selected. UrgeLobbyBattle highlights the battle button until any window opens.
 * Each allocates one arrow and one hint, frees them at the end, lifts the click blocker and marks
 * itself complete under its own template name.
 */
using Model;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Conditions;
using Tutorial.Deck;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3;
using EWindowType = UI.Windows.Match3.EWindowType;

namespace Tutorial.Script
{
    /// <summary>
    /// Has no instance members; it only holds static templates and the registration method.
    /// </summary>
    public class DeckSelectAndBattleButton
    {
        /// <summary>
        /// Same slot names as the other tutorial scripts; each scenario here uses one arrow and one
        /// hint.
        /// </summary>
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        /// <summary>
        /// Used both as the UrgeLobbyBattle template name and as its completion key, and public so
        /// other code can refer to it.
        /// </summary>
        public const string SECOND_BATTLE = "urgeLobbyBattle";

        /// <summary>
        /// Registers the deck prompt before the battle prompt; they pass 5 and 3 as the last
        /// constructor argument.
        /// </summary>
        public static void FillTutorial(TutorialSystem<IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(UrgeSelectAnotherDeck);
            tutorialSystem.RegisterTutorial(UrgeLobbyBattle);
        }

        #region Tutors

        /// <summary>
        /// Two stages, with trigger waits tagged "ds.openDeckSelect" and "ds.deckSelected". Between
        /// the stages the hint is hidden, given new text and shown again before the deck entry is
        /// highlighted. It stays up until FreeHint.
        /// </summary>
        private static readonly TutorialTemplate UrgeSelectAnotherDeck = new TutorialTemplate(
            "urgeSelectAnotherDeck",
            new WhenViewChanged(GameViews.Undefined, GameViews.MainMenu),
            new ScenarioBuilder()
            .ActivateClickBlocker()
            .WaitForSeconds(0.5f)
            .AllocateArrow(ARROW)
            .ActivateBlackout()
            .StartHighlight("tutor.deckSelect.button")
            .WaitForSeconds(0.5f)
            .ShowArrow(ARROW, "tutor.deckSelect.arrow", 180)
            .AllocateHint(HINT)
            .SetHintTextAndShow(HINT, "ET_TUTOR_OPEN_SELECT_DECK_WINDOW")
            .ShowHint(HINT, "tutor.deckSelect.hint")
            .WaitForTrigger(new TriggerAnyWindowOpenedOrAlreadyOpened(EWindowType.DeckSelection), "ds.openDeckSelect")
            .StopHighlight("tutor.deckSelect.button")
            .HideArrow(ARROW)
            .HideHint(HINT)
            .DeactivateBlackout()
            .WaitForSeconds(0.5f)
            .SetHintTextAndShow(HINT, "ET_TUTOR_CHOOSE_ANOTHER_DECK")
            .ShowHint(HINT, "tutor.deckSelect.hint")
            .WaitForSeconds(0.5f)
            .ActivateBlackout()
            .StartHighlight("selectDeck.targetButton")
            .ShowArrow(ARROW, "selectDeck.targetButton", 130)
            .WaitForTrigger(new TriggerDeckSelected(), "ds.deckSelected")
            .StopHighlight("selectDeck.targetButton")
            .DeactivateBlackout()
            .FreeArrow(ARROW)
            .FreeHint(HINT)
            .WaitForSeconds(0.5f)
            .DeactivateClickBlocker()
            .MarkAsCompletedTutorial("urgeSelectAnotherDeck"),
            5)
            {
                // Completion of "explainFirstChest.content" is required together with the window
                // check, and both must hold.
                additionalCondition = new AllConditionsAreMet(
                    ConflictsWithM3Windows.AllWindowsExcept(),
                    new TutorialCompleted("explainFirstChest.content"))
            };

        /// <summary>
        /// One stage: blackout and highlight on the battle button, ended by TriggerAnyWindowOpened
        /// under the tag "ds.nextBattle". The arrow and hint are freed without a Hide step, and the
        /// click blocker is lifted before the blackout.
        /// </summary>
        private static readonly TutorialTemplate UrgeLobbyBattle = new TutorialTemplate(
            SECOND_BATTLE,
            new WhenViewChanged(GameViews.Undefined, GameViews.MainMenu),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()
                .WaitForSeconds(0.5f)
                .StartHighlight("tutor.battle.button")
                .AllocateArrow(ARROW)
                .ShowArrow(ARROW, "tutor.battle.arrow", 90)
                .AllocateHint(HINT)
                .SetHintTextAndShow(HINT, "ET_TUTOR_START_BATTLE")
                .ShowHint(HINT, "tutor.battle.hint")
                .WaitForTrigger(new TriggerAnyWindowOpened(), "ds.nextBattle")
                .StopHighlight("tutor.battle.button")
                .FreeArrow(ARROW)
                .FreeHint(HINT)
                .DeactivateClickBlocker()
                .DeactivateBlackout()
                .MarkAsCompletedTutorial(SECOND_BATTLE),
            3)
            {
                // Same gate as UrgeSelectAnotherDeck, so the two prompts share one precondition.
                additionalCondition = new AllConditionsAreMet(
                    ConflictsWithM3Windows.AllWindowsExcept(),
                    new TutorialCompleted("explainFirstChest.content"))
            };

        #endregion
    }
}
