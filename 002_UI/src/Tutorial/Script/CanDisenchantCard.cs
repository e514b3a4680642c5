/*
 * Registers three lobby tutorials that walk the player through disenchanting excess cards. The
 * first goes to the Collection tab, the second opens the disenchant window from the disenchant-all
 * button, and the third presses the button inside that window. They are chained by screen state,
 * not by direct calls. The later two require the Collection tab, and the last also requires the
 * disenchant window to be open. Two public helpers exist alongside them. One raises the event the
 * last tutorial waits for; the other records all three tutorials as completed at once.
 */
using Main;
using Model;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Cards;
using Tutorial.EventTriggers.Common;
using Tutorial.EventTriggers.Lobby;
using UI.Lobby;
using UI.Windows.Match3;
using UnityEngine;

namespace Tutorial.Script
{
    public static class CanDisenchantCard
    {
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        
        /// <summary>
        /// TriggerDisenchantAllButtonPressed and the WhenTutorialEvent wait in UrgeDisenchantAll
        /// both use this event name. Changing one without the other leaves that scenario waiting.
        /// </summary>
        private const string DISENCHANT_ALL_EVENT      = "dustDesAll";
        private const string MOVE_TO_CORRECT_SCREEN    = "dustDes.toNextScreen";
        private const string URGE_DISENCHANT           = "dustDes.urgeDisenchantWnd";
        private const string URGE_DISENCHANT_ALL       = "dustDes.urgeDisenchantAll";
        
        /// <summary>
        /// Raises the event through Game; UrgeDisenchantAll moves past its highlight only when an
        /// event with this name arrives.
        /// </summary>
        public static void TriggerDisenchantAllButtonPressed()
        {
            Game.TriggerTutorialEvent(DISENCHANT_ALL_EVENT);
        }
        
        /// <summary>
        /// Marks the same three names, in the same order, that UrgeDisenchantAll marks at its end,
        /// but without running any scenario steps.
        /// </summary>
        public static void MarkAsComplete()
        {
            TutorialSystem<Model.IGameModel> tutSystem = Game.GetModel().tutorialSystem;
            tutSystem.MarkTutorialAsCompleted(URGE_DISENCHANT);
            tutSystem.MarkTutorialAsCompleted(MOVE_TO_CORRECT_SCREEN);
            tutSystem.MarkTutorialAsCompleted(URGE_DISENCHANT_ALL);
        }

        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(MoveToCollection);
            tutorialSystem.RegisterTutorial(UrgePlayerOpenDisenchantWindow);
            tutorialSystem.RegisterTutorial(UrgeDisenchantAll);
        }
        
        /// <summary>
        /// Its only trigger is WhenYouCanDisenchantExcessCards. The tab restriction comes from
        /// additionalCondition instead, and the scenario never marks itself completed.
        /// </summary>
        public static TutorialTemplate MoveToCollection = new TutorialTemplate(
            MOVE_TO_CORRECT_SCREEN,
            new WhenYouCanDisenchantExcessCards(),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()

                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .SetHintTextAndShow(HINT, "ET_COLL_U_CAN_DISENCHANT_GO_TO_COLL_TAB")
                .ShowHint(HINT, "tutor.disenchant.hint")
                .ShowArrow(ARROW, "lobby.tab.collections.arrow", 90)
                .StartHighlight("lobby.tab.collections.btn")

                .WaitForTrigger(new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection))
                .HideArrow(ARROW)
                .DeactivateBlackout()
                .StopHighlight("lobby.tab.collections.btn")
                .HideHint(HINT)
                .WaitForSeconds(0.1f)
                .FreeHint(HINT)
                .FreeArrow(ARROW)
                .DeactivateClickBlocker(),
            10)
        {
            // LobbyScreenExcludeTabCondition stops this from starting on the Collection tab, which
            // is the tab that UrgePlayerOpenDisenchantWindow requires.
            additionalCondition = new AllConditionsAreMet(ConflictsWithM3Windows.AllWindowsExcept(), new LobbyScreenExcludeTabCondition(LobbyScreen.CurrentScreenState.Collection)),
            isFirstStageTutorial = false
        };
        
        /// <summary>
        /// Never marks itself completed either; its name is recorded by UrgeDisenchantAll or by
        /// MarkAsComplete.
        /// </summary>
        public static TutorialTemplate UrgePlayerOpenDisenchantWindow = new TutorialTemplate(
            URGE_DISENCHANT,
            new AllTriggers(
                new WhenYouCanDisenchantExcessCards(),
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)
            ),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()
                .WaitForSeconds(0.5f)
                
                .AppendStep(new SwitchToFactionPageThatHaveExcessCards())
                
                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .WaitForSeconds(0.1f)
                .SetHintTextAndShow(HINT, "ET_COLL_TAB_U_CAN_DISENCHANT_ALL")
                .ShowHint(HINT, "collection.desinchantAll.hint")
                .ShowArrow(ARROW, "collection.desinchantAll.arrow", 270)
                .StartHighlight("collection.desinchantAll")
                
                .WaitForTrigger(new TriggerWindowOpened(EWindowType.Disenchant))
                .DeactivateBlackout()
                .HideArrow(ARROW)
                .StopHighlight("collection.desinchantAll")
                .HideHint(HINT)
                .WaitForSeconds(0.3f)
                .FreeHint(HINT)
                .FreeArrow(ARROW)
                .DeactivateClickBlocker(),
            10)
        {
            additionalCondition = new AllConditionsAreMet(ConflictsWithM3Windows.AllWindowsExcept(), new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)),
            isFirstStageTutorial = false
        };
        
        /// <summary>
        /// Needs all three triggers at once: excess cards to disenchant, the Collection tab, and an
        /// open disenchant window.
        /// </summary>
        public static TutorialTemplate UrgeDisenchantAll = new TutorialTemplate(
            URGE_DISENCHANT_ALL,
            new AllTriggers(
                new WhenYouCanDisenchantExcessCards(),
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection),
                new TriggerWindowOpened(EWindowType.Disenchant)
            ),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)

                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .WaitForSeconds(0.1f)
                .SetHintTextAndShow(HINT, "ET_COLL_PROCEED_DISENCHANT_ALL")
                .ShowHint(HINT, "disenchantWnd.hint")
                .ShowArrow(ARROW, "disenchantWnd.btn.arrow", 90)
                .StartHighlight("disenchantWnd.btn")
                
                .WaitForTrigger(new WhenTutorialEvent(DISENCHANT_ALL_EVENT))
                .HideArrow(ARROW)
                .StopHighlight("disenchantWnd.btn")
                .HideHint(HINT)
                .WaitForSeconds(0.3f)
                .FreeHint(HINT)
                .FreeArrow(ARROW)
                .DeactivateClickBlocker()
                
                .MarkAsCompletedTutorial(URGE_DISENCHANT)
                .MarkAsCompletedTutorial(MOVE_TO_CORRECT_SCREEN)
                .MarkAsCompletedTutorial(URGE_DISENCHANT_ALL),
            10)
        {
            // Disenchant is passed as the one exempt window type, which matches the trigger that
            // requires that window to be open.
            additionalCondition = new AllConditionsAreMet(ConflictsWithM3Windows.AllWindowsExcept(EWindowType.Disenchant), new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)),
            isFirstStageTutorial = false
        };
    }
}
