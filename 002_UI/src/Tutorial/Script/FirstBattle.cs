/*
 * Defines the scripted hints for the first tutorial battle as static TutorialTemplate fields and
 * registers them with a TutorialSystem through FillTutorial. Each template pairs a trigger with a
 * ScenarioBuilder chain of UI steps that runs when the trigger fires. The four in-turn templates
 * combine TriggerTutorialBattleState, a battle-state or card-choice condition and the
 * "tutorialBattle1" hint. The two big-screen templates start on a named tutorial event instead.
 * Every scenario deactivates "battle.settings" near its start, allocates the hints and arrows it
 * uses and frees them before it ends, and stops each click blocker, blackout and highlight it
 * turns on.
 */
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.EventTriggers;
using Common = Tutorial.EventTriggers.Common;

namespace Tutorial.Script
{

    public class FirstBattle
    {
        /// <summary>
        /// Hint and arrow keys reused by every template below. Because each scenario allocates and
        /// frees them within its own steps, one key can be shared without two templates holding the
        /// same hint at once, as long as their scenarios do not overlap.
        /// </summary>
        const string HINT = "defaultHint";
        const string ARROW = "defaultArrow";

        /// <summary>
        /// Builds the parameter dictionary for the "ET_BT_EXPLAIN_MANA" hint text. It is a
        /// delegate, so the body runs only when invoked, not when the class loads. Static field
        /// initializers run in textual order, so this field must stay above FirstBattleExplainMana,
        /// which captures it; moved below, that template would capture null.
        /// </summary>
        private static readonly System.Func <System.Collections.Generic.IDictionary <string, object> > GetManaTemplateParameters
            = () =>
        {
            // Read on every invocation, so the hint shows the battle configuration current at that
            // moment rather than a copy taken at startup.
            int manaAdd = Main.Game.GetModel().configuration.battle.manaAdd;
            return new System.Collections.Generic.Dictionary <string, object>
                   {
                       { "manaAdd", manaAdd }
                   };
        };

        /// <summary>
        /// Adds all seven templates to the given system. The fields are static and already
        /// initialized by the time this runs, so calling it more than once passes the same template
        /// instances again.
        /// </summary>
        public static void FillTutorial(TutorialSystem <Model.IGameModel> tutorialSystem)
        {
            tutorialSystem.RegisterTutorial(FirstBattleExplainUnitChoose);
            tutorialSystem.RegisterTutorial(FirstBattleExplainNextButton);
            tutorialSystem.RegisterTutorial(FirstBattleExplainMana);
            tutorialSystem.RegisterTutorial(FirstBattleExplainUnitChooseSecondStage2);

            tutorialSystem.RegisterTutorial(FirstBattleFirstBigScreenBeforeAttack);
            tutorialSystem.RegisterTutorial(FirstBattleFirstBigScreenAfterAttack);

            tutorialSystem.RegisterTutorial(EplainNeededGems);
        }

        /// <summary>
        /// First card lesson, for a turn where exactly one card can be played. The player must
        /// select a card, click through the attack and health callouts, then place it.
        /// "battle.playerField" stays deactivated through the selection and stats steps and is
        /// reactivated only right before the placement prompt. Completion is recorded as soon as
        /// the card is placed, so the mana explanation that follows runs after the tutorial already
        /// counts as done. The displayed mana is set to 3 just before the hint about collecting
        /// three blue. It passes globalStepLimit 100, cancellable true, unclosable false.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainUnitChoose = new TutorialTemplate(
            "explainUnitChooseFirst",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new TriggerTutorialBattleState(),
                                new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyOneCard),
                                new WhenBattleTutorialHint("tutorialBattle1")
                            }),
            new ScenarioBuilder().DeactivateGameObject("battle.settings")
                                 .ActivateClickBlocker()
                                 .AppendStep(new Battle.SetRedManaOnCards())
                                 .AllocateHint(HINT)
                                 .AllocateArrow(ARROW)
                                 .WaitForSeconds(1f)
                                 .SetHintTextAndShow(HINT, "ET_BT_CHOOSE_UNIT")
                                 .ShowHint(HINT, "battle.hint.center")
                                 .ShowArrow(ARROW, "battle.arrow.selectCard2", 90)
                                 .StartHighlight("battle.characterSelect.2")
                                 .ActivateBlackout()
                                 .DeactivateGameObject("battle.playerField")
                                 .PostFunnelState("firstCard")
                                 .WaitForTrigger(new WhenCardSelected(), "b1.firstSelect")
                                 .HideHint(HINT)
                                 .HideArrow(ARROW)
                                 .PostFunnelState("firstCardProps")
                                 .AllocateArrow("card.hp.arrow")
                                 .AllocateArrow("card.attack.arrow")
                                 .AllocateHint("card.hp.hint", "SmallHint")
                                 .AllocateHint("card.attack.hint", "SmallHint")
                                 .SetHintTextAndShow("card.attack.hint", "ET_BT_ATTACK")
                                 .ShowHint("card.attack.hint", "battle.hint.selectCard2.attack")
                                 .ShowArrow("card.attack.arrow", "battle.arrow.selectCard2.attack", 210)
                                 .SetHintTextAndShow("card.hp.hint", "ET_BT_HEALTH")
                                 .ShowHint("card.hp.hint", "battle.hint.selectCard2.health")
                                 .ShowArrow("card.hp.arrow", "battle.arrow.selectCard2.health", -30)
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.cardUI.twoArrows")
                                 .FreeArrow("card.hp.arrow")
                                 .FreeArrow("card.attack.arrow")
                                 .FreeHint("card.hp.hint")
                                 .FreeHint("card.attack.hint")
                                 .StopHighlight("battle.characterSelect.2")
                                 .SetHintTextAndShow(HINT, "ET_BT_PLACE_UNIT")
                                 .ShowHint(HINT, "battle.hint.top")
                                 .ActivateGameObject("battle.playerField")
                                 .StartHighlight("battle.playerField")
                                 .ShowArrow(ARROW, "battle.arrow.firstCardTargetPlace", 90)
                                 .PostFunnelState("firstCardPlace")
                                 .WaitForTrigger(new WhenCardPlacedOnField(), "b1.cardPlaced")
                                 .MarkAsCompletedTutorial("explainUnitChooseFirst")
                                 .StopHighlight("battle.playerField")
                                 .ShowHint(HINT, "battle.hint.manaDecrease")
                                 .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_MANA_DECREASE")
                                 .ShowArrow(ARROW, "battle.player.mana", 90)
                                 .StartHighlight("battle.player.mana")
                                 .PostFunnelState("firstCardMana")
                                 .AppendStep(new Battle.SetRedManaOnCards())
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.manaDecreaseClick")
                                 .AppendStep(new Battle.SetManaValue(3, true))
                                 .WaitForSeconds(.5f)
                                 .StopHighlight("battle.player.mana")
                                 .HideArrow(ARROW)
                                 .ShowHint(HINT, "battle.hint.top")
                                 .SetHintTextAndShow(HINT, "ET_BT_NEED_COLLECT_THREE_BLUE")
                                 .ShowArrow(ARROW, "battle.arrow.cardCost", 270)
                                 .StartHighlight("battle.playerField")
                                 .PostFunnelState("needCollect3blue")
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.needCollect3blue")
                                 .StopHighlight("battle.playerField")
                                 .HideHint(HINT)
                                 .DeactivateClickBlocker()
                                 .DeactivateBlackout()
                                 .FreeHint(HINT)
                                 .FreeArrow(ARROW),
            globalStepLimit: 100,
            cancellable: true,
            unclosable: false);

        /// <summary>
        /// Follow-up card lesson for turns where any card can be played. The custom steps receive
        /// index-aligned lists: three card-select highlights and three matching arrow anchors, from
        /// which they pick the first card to choose. The chosen card is not known when the chain is
        /// built, so StopAllHighlights clears the highlight instead of a named StopHighlight. It
        /// shows no hint and passes globalStepLimit 3, cancellable false, unclosable true, unlike
        /// the first lesson.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainUnitChooseSecondStage2 = new TutorialTemplate(
            "firstBattleChooseUnit",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new TriggerTutorialBattleState(),
                                new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyAnyCard),
                                new WhenBattleTutorialHint("tutorialBattle1")
                            }),
            new ScenarioBuilder().DeactivateGameObject("battle.settings")
                                 .ActivateClickBlocker()
                                 .WaitForSeconds(1f)
                                 .ActivateBlackout()
                                 .AllocateArrow(ARROW)
                                 .AppendStep(new Battle.HiliteFirstCardToChoose(new string[] { "battle.characterSelect.1", "battle.characterSelect.2", "battle.characterSelect.3" }))
                                 .AppendStep(new Battle.PositionArrowOnFirstCardToChoose(90, ARROW, new string[] { "battle.arrow.selectCard1", "battle.arrow.selectCard2", "battle.arrow.selectCard3" }))
                                 .WaitForTrigger(new WhenCardSelected(), "b1.pickCard.{0}")
                                 .AppendStep(new Battle.StopAllHighlights())
                                 .HideArrow(ARROW)
                                 .StartHighlight("battle.playerField")
                                 .WaitForTrigger(new WhenCardPlacedOnField(), "b1.placeCard.{0}")
                                 .StopHighlight("battle.playerField")
                                 .FreeArrow(ARROW)
                                 .DeactivateClickBlocker()
                                 .DeactivateBlackout(),
            globalStepLimit: 3,
            cancellable: false,
            unclosable: true);

        /// <summary>
        /// Shown when no card can be played. The player is pointed at the next-stage button, and
        /// the scenario resumes on any battle stage change rather than on a click. No limits are
        /// passed, so the TutorialTemplate defaults apply.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainNextButton = new TutorialTemplate(
            "explainNextButton",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new TriggerTutorialBattleState(),
                                new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CannotApplyAnything),
                                new WhenBattleTutorialHint("tutorialBattle1")
                            }),
            new ScenarioBuilder().DeactivateGameObject("battle.settings")
                                 .ActivateClickBlocker()
                                 .ActivateBlackout()
                                 .WaitForSeconds(0.1f)
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_BT_NEXT_STAGE")
                                 .ShowHint(HINT, "battle.hint.nextStep")
                                 .AllocateArrow(ARROW)
                                 .ShowArrow(ARROW, "battle.arrow.nextStage", 120)
                                 .StartHighlight("battle.nextStepBtn")
                                 .WaitForTrigger(new TriggerAnyBattleStageChange(), "b1.nextBtnPress.{0}")
                                 .HideArrow(ARROW)
                                 .DeactivateBlackout()
                                 .StopHighlight("battle.nextStepBtn")
                                 .HideHint(HINT)
                                 .DeactivateClickBlocker()
                                 .FreeHint(HINT)
                                 .FreeArrow(ARROW));

        /// <summary>
        /// Mana lesson, triggered by the tutorial battle being in BattleAction.None. Completion is
        /// recorded as the first scenario step, before anything is shown. The hint text gets its
        /// parameters from GetManaTemplateParameters. The mana display is set to 9 and then
        /// immediately to 10 before the scenario waits for a click.
        /// </summary>
        public static TutorialTemplate FirstBattleExplainMana = new TutorialTemplate(
            "explainMana",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new TriggerTutorialBattleState(),
                                new TriggerBattleState(Model.BattleAction.None),
                                new WhenBattleTutorialHint("tutorialBattle1")
                            }),
            new ScenarioBuilder().DeactivateGameObject("battle.settings")
                                 .MarkAsCompletedTutorial("explainMana")
                                 .ActivateClickBlocker()
                                 .ActivateBlackout()
                                 .WaitForSeconds(1f)
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_MANA", GetManaTemplateParameters)
                                 .ShowHint(HINT, "battle.hint.center")
                                 .AllocateArrow(ARROW)
                                 .ShowArrow(ARROW, "battle.player.mana", 90)
                                 .StartHighlight("battle.player.mana")
                                 .AppendStep(new Battle.SetManaValue(9, true))
                                 .AppendStep(new Battle.SetManaValue(10, true))
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.manaExplain")
                                 .StopHighlight("battle.player.mana")
                                 .HideHint(HINT)
                                 .HideArrow(ARROW)
                                 .DeactivateClickBlocker()
                                 .DeactivateBlackout()
                                 .FreeHint(HINT)
                                 .FreeArrow(ARROW));

        /// <summary>
        /// Explains the battle line when the "battle.big.screen.beforeAttack" tutorial event fires.
        /// It marks itself completed first and raises only a click blocker, no blackout. The
        /// proxied arrows object is switched on before its highlight starts and switched off again
        /// after the highlight stops.
        /// </summary>
        public static TutorialTemplate FirstBattleFirstBigScreenBeforeAttack = new TutorialTemplate(
            "FirstBigScreen.beforeAttack",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new WhenTutorialEvent("battle.big.screen.beforeAttack"),
                            }),
            new ScenarioBuilder().MarkAsCompletedTutorial("FirstBigScreen.beforeAttack")
                                 .DeactivateGameObject("battle.settings")
                                 .ActivateClickBlocker()
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_BATTLE_LINE")
                                 .ShowHint(HINT, "battle.explainBattleLine.hint")
                                 .AppendStep(new Battle.ActivateProxiedObject("battle.explainBattleLine.arrows", true))
                                 .StartHighlight("battle.explainBattleLine.arrows")
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.bigScreenExplainAtkRules")
                                 .StopHighlight("battle.explainBattleLine.arrows")
                                 .AppendStep(new Battle.ActivateProxiedObject("battle.explainBattleLine.arrows",
                                                                              false))
                                 .HideHint(HINT)
                                 .DeactivateClickBlocker()
                                 .FreeHint(HINT))
                         {
                             // Set through an object initializer after construction. It is set
                             // only on the two event-driven big-screen templates in this file.
                             urgentStart = true
                         };

        /// <summary>
        /// Points at the opponent's health when the "battle.big.screen.afterAttack" event fires. It
        /// marks itself completed first, like the before-attack template, but also uses a blackout
        /// and an arrow.
        /// </summary>
        public static TutorialTemplate FirstBattleFirstBigScreenAfterAttack = new TutorialTemplate(
             "FirstBigScreen.afterAttack",
                         new AllTriggers(new IGameEventTriger[]
                                         {
                                             new WhenTutorialEvent("battle.big.screen.afterAttack"),
                                         }),
                         new ScenarioBuilder().MarkAsCompletedTutorial("FirstBigScreen.afterAttack")
                                              .DeactivateGameObject("battle.settings")
                                              .ActivateClickBlocker()
                                              .ActivateBlackout()
                                              .AllocateHint(HINT)
                                              .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_OPPONENT_HEALTH")
                                              .ShowHint(HINT, "battle.hint.center")
                                              .AllocateArrow(ARROW)
                                              .ShowArrow(ARROW, "battle.bigOpponent.hp", 300)
                                              .StartHighlight("battle.bigOpponent.hp")
                                              .WaitForTrigger(new Common.TriggerAnyClick(), "b1.opponentHealthExplain")
                                              .StopHighlight("battle.bigOpponent.hp")
                                              .HideHint(HINT)
                                              .HideArrow(ARROW)
                                              .DeactivateClickBlocker()
                                              .DeactivateBlackout()
                                              .FreeHint(HINT)
                                              .FreeArrow(ARROW))
                                {
                                    // Same urgentStart setting as the before-attack template.
                                    urgentStart = true
                                };

        /// <summary>
        /// Triggered by the "tutorialBattle1" and "tutorialExplainGemsCount" hints together. It
        /// records "FirstBigScreen.afterAttack" as completed at the start and its own id near the
        /// end. The arrow is allocated and freed but never shown. The click blocker is removed only
        /// after a 0.5 second wait that follows the blackout removal. It passes globalStepLimit 1.
        /// </summary>
        public static TutorialTemplate EplainNeededGems = new TutorialTemplate(
            "fb.explainNeededGems",
            new AllTriggers(new IGameEventTriger[]
                            {
                                new WhenBattleTutorialHint("tutorialBattle1"),
                                new WhenBattleTutorialHint("tutorialExplainGemsCount")
                            }),
            new ScenarioBuilder().DeactivateGameObject("battle.settings")
                                 .MarkAsCompletedTutorial("FirstBigScreen.afterAttack")
                                 .ActivateClickBlocker()
                                 .ActivateBlackout()
                                 .AllocateHint(HINT)
                                 .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_NEEDED_GEMS")
                                 .ShowHint(HINT, "battle.hint.middleScreen")
                                 .AllocateArrow(ARROW)
                                 .StartHighlight("battle.playerField")
                                 .WaitForTrigger(new Common.TriggerAnyClick(), "b1.explainNeededGems")
                                 .StopHighlight("battle.playerField")
                                 .HideHint(HINT)
                                 .DeactivateBlackout()
                                 .FreeHint(HINT)
                                 .FreeArrow(ARROW)
                                 .MarkAsCompletedTutorial("fb.explainNeededGems")
                                 .WaitForSeconds(.5f)
                                 .DeactivateClickBlocker(),
            globalStepLimit: 1);
    }
}
