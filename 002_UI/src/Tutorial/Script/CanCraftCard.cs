/*
 * Registers two lobby tutorials that lead the player to craft a card from dust. The first runs
 * while crafting is possible and the lobby is on another tab. It highlights the Collections tab
 * and ends when that tab is shown, but never marks itself completed. The second starts once
 * crafting is possible on the Collection tab. It brings a craftable card into view, waits for the
 * craft window and then for a named tutorial event, and finally records both tutorials as
 * completed.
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
    public class CanCraftCard
    {
        /// <summary>
        /// Slot names shared by both scenarios; each scenario allocates the hint and arrow under
        /// these names and frees them before it ends.
        /// </summary>
        private const string HINT = "defaultHint";
        private const string ARROW = "defaultArrow";
        
        private const string MOVE_TO_CORRECT_SCREEN    = "dustCraft.toNextScreen";
        private const string URGE_CRAFT_WND            = "dustCraft.selectCard";
        /// <summary>
        /// Public, unlike the other names; the second scenario waits for a tutorial event with
        /// exactly this name, so whatever raises it must use this constant.
        /// </summary>
        public const string CRAFT_UNIT_PRESSED         = "dustCraft.craftWnd.craftPressed";
        
        public static void FillTutorial(TutorialSystem<Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(MoveToCollection);
            tutorialSystem.RegisterTutorial(UrgePlayerOpenCraftWindow);
        }
        
        /// <summary>
        /// This scenario never marks itself completed; its completion is recorded only near the end
        /// of UrgePlayerOpenCraftWindow, after the craft event.
        /// </summary>
        public static TutorialTemplate MoveToCollection = new TutorialTemplate(
            MOVE_TO_CORRECT_SCREEN,
            new AllTriggers(
                new WhenYouCanCraftCardFromDust(),
                new WhenLobbyScreenNotInState(LobbyScreen.CurrentScreenState.Collection)
            ),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .ActivateBlackout()
                
                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .SetHintTextAndShow(HINT, "ET_COLL_U_CAN_CRAFT_GO_TO_COLL_TAB")
                .ShowHint(HINT, "tutor.battle.hint")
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
            // AllWindowsExcept is called with no arguments here, so no window type is exempted
            // from that check.
            additionalCondition = ConflictsWithM3Windows.AllWindowsExcept(),
            isFirstStageTutorial = false
        };
        
        public static TutorialTemplate UrgePlayerOpenCraftWindow = new TutorialTemplate(
            URGE_CRAFT_WND,
            new AllTriggers(
                new WhenYouCanCraftCardFromDust(),
                new WhenLobbyScreenInState(LobbyScreen.CurrentScreenState.Collection)
            ),
            new ScenarioBuilder()
                .ActivateClickBlocker()
                .WaitForSeconds(0.5f)
                
                .AppendStep(new SwitchToFactionPageThatHasCardCanBeCraftedFromDust())
                .AppendStep(new ScrollToCardThatCanBeCrafted())
                .AppendStep(new HighlightCardThatCanBeCrafted())
                
                .ActivateBlackout()
                
                .AllocateHint(HINT)
                .AllocateArrow(ARROW)
                .WaitForSeconds(0.1f)
                .SetHintTextAndShow(HINT, "ET_COLL_TAB_U_CAN_CRAFT")
                .ShowHint(HINT, "collection.canCraft.hintAvoidScroll")
                
                .WaitForTrigger(new TriggerWindowOpened(EWindowType.CollectionCardCraft))
                .DeactivateBlackout()
                .AppendStep(new StopAllHighlights())

                .WaitForSeconds(0.2f)
                .SetHintTextAndShow(HINT, "ET_COLL_WND_CRAFT_NEW_CARD")
                .ShowHint(HINT, "craftWnd.hint")
                .ShowArrow(ARROW, "craftWnd.btnCreate.arrow", 70)
                .StartHighlight("craftWnd.btnCreate")
            
                .ActivateBlackout()
                .WaitForTrigger(new WhenTutorialEvent(CRAFT_UNIT_PRESSED))
                .DeactivateBlackout()
                .AppendStep(new StopAllHighlights())
                
                .MarkAsCompletedTutorial(MOVE_TO_CORRECT_SCREEN)
                .MarkAsCompletedTutorial(URGE_CRAFT_WND)
                .HideArrow(ARROW)
                .HideHint(HINT)
                .FreeHint(HINT)
                .FreeArrow(ARROW)
                .WaitForSeconds(0.3f)
                .DeactivateClickBlocker(),
            10)
        {
            // Both must hold: the window check with no exemptions, and the lobby showing the
            // Collection tab.
            additionalCondition = new AllConditionsAreMet(ConflictsWithM3Windows.AllWindowsExcept(), new LobbyScreenTabCondition(LobbyScreen.CurrentScreenState.Collection)),
            isFirstStageTutorial = false
        };
        
        
    }
}
