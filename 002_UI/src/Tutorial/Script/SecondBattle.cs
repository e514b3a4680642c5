/*
 * Defines the five tutorials of the second battle as static templates and registers them with a
 * tutorial system via FillTutorial. Each template joins an AllTriggers start condition with a
 * ScenarioBuilder chain. Most chains open the same way: battle.settings is hidden, then the click
 * blocker and blackout come on. A chain then allocates a hint and/or arrow under the shared HINT
 * and ARROW names, waits for one player action, stops its highlights and frees what it allocated.
 * TutorialView stores hints and arrows with Dictionary.Add, so a chain must free a name before
 * another chain allocates it again.
 */
using Model;
using Tutorial.Base;
using Tutorial.Base.Triggers;
using Tutorial.Battle;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Common;
using UI.Windows.Match3.Wnd.MessageBox;
using UnityEngine;

namespace Tutorial.Script {
  public class SecondBattle {

    /// <summary>
    /// Slot names passed to AllocateHint/AllocateArrow and then used to address the same instance
    /// in later steps of one chain.
    /// </summary>
    const string HINT = "defaultHint";
    const string ARROW = "defaultArrow";

    /// <summary>
    /// Registers all five templates; each one carries its own priority: 0 by default, 3 for
    /// ExplainSpell1 and 100 for ExplainHeroAbility.
    /// </summary>
    public static void FillTutorial(TutorialSystem<IGameModel> tutorialSystem) {
      tutorialSystem.RegisterTutorial(ExplainNextButton);
      tutorialSystem.RegisterTutorial(ExplainHeroAbility);
      tutorialSystem.RegisterTutorial(SecondBattleExplainUnitChoose);
      tutorialSystem.RegisterTutorial(ExplainSpell1);
      tutorialSystem.RegisterTutorial(AfterMatch3CollapseExplainPlayerAbility);
    }

    /// <summary>
    /// Starts only when the battle is in tutorial state, some card can be applied and the
    /// tutorialBattle2 hint trigger matches. There is no hint text here. The arrow and highlight go
    /// to the first choosable card through custom steps that get all three slot names.
    /// StopAllHighlights follows because the chain itself does not know which slot was highlighted.
    /// </summary>
    public static TutorialTemplate SecondBattleExplainUnitChoose = new TutorialTemplate(
      "secondBattleChooseUnit", new AllTriggers(
        new TriggerTutorialBattleState(),
        new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyAnyCard),
        new WhenBattleTutorialHint("tutorialBattle2")
      ),
      new ScenarioBuilder()
        .DeactivateGameObject("battle.settings")
        .ActivateClickBlocker()
        .ActivateBlackout()
        .WaitForSeconds(0.5f)
        .AllocateArrow(ARROW)
        .AppendStep(new HiliteFirstCardToChoose("battle.characterSelect.1", "battle.characterSelect.2", "battle.characterSelect.3"))
        .AppendStep(new PositionArrowOnFirstCardToChoose(90, ARROW, "battle.arrow.selectCard1", "battle.arrow.selectCard2", "battle.arrow.selectCard3"))
        .WaitForTrigger(new WhenCardSelected(), "b2.pickCard.{0}")
        .AppendStep(new StopAllHighlights())
        .HideArrow(ARROW)
        .StartHighlight("battle.playerField")
        .WaitForTrigger(new WhenCardPlacedOnField(), "b2.placeCard.{0}")
        .StopHighlight("battle.playerField")
        .FreeArrow(ARROW)
        .DeactivateClickBlocker()
        .DeactivateBlackout()
    );

    /// <summary>
    /// Spell walkthrough: pick the spell in character slot 2, then a target on the opponent field,
    /// with the hint text switched between the two waits. Its priority 3 is above the default 0 of
    /// the other tutorialBattle2 templates here, and it alone sets
    /// substituteTutorialsWithLowerPriority.
    /// </summary>
    public static TutorialTemplate ExplainSpell1 = new TutorialTemplate(
      "secondBattle.ExplainSpell.1", new AllTriggers(
        new TriggerTutorialBattleState(),
        new TriggerUserNeedChooseCardsOnPlace(1, UnitType.Spell),
        new WhenBattleTutorialHint("tutorialBattle2")
      ),
      new ScenarioBuilder()
        .DeactivateGameObject("battle.settings")
        .ActivateClickBlocker()
        .ActivateBlackout()
        .WaitForSeconds(1)
        .AllocateHint(HINT)
        .AllocateArrow(ARROW)
        .SetHintTextAndShow(HINT, "ET_BT_SPELL_CAN_APPLY_WO_GEMS")
        .ShowHint(HINT, "battle.hint.center")
        .ShowArrow(ARROW, "battle.arrow.selectCard2", 90)
        .StartHighlight("battle.characterSelect.2")
        .WaitForTrigger(new WhenCardSelected(), "b2.pickSpell")
        .StopHighlight("battle.characterSelect.2")
        .HideArrow(ARROW)
        .SetHintTextAndShow(HINT, "ET_BT_SELECT_SPELL_TARGET")
        .ShowHint(HINT, "battle.hint.spellTarget")
        .StartHighlight("battle.opponentField")
        .WaitForTrigger(new WhenCardPickedOnField(), "b2.pickSpellTarget")
        .StopHighlight("battle.opponentField")
        .FreeHint(HINT)
        .FreeArrow(ARROW)
        .DeactivateClickBlocker()
        .DeactivateBlackout()
      , priority: 3, substituteTutorialsWithLowerPriority: true
    );

    /// <summary>
    /// Runs when nothing can be applied and waits for any battle stage change. HideHint only starts
    /// the hint's close tween (0.2 s by default in TutorialHintView), so the 0.5 s wait before
    /// FreeHint lets that tween finish before the hint object is destroyed.
    /// </summary>
    public static TutorialTemplate ExplainNextButton = new TutorialTemplate(
      "secondBattleNextButton", new AllTriggers(
        new TriggerTutorialBattleState(),
        new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CannotApplyAnything),
        new WhenBattleTutorialHint("tutorialBattle2")
      ),
      new ScenarioBuilder()
        .DeactivateGameObject("battle.settings")
        .ActivateClickBlocker()
        .ActivateBlackout()
        .WaitForSeconds(0.2f)
        .AllocateHint(HINT)
        .SetHintTextAndShow(HINT, "ET_BT_NEXT_STAGE")
        .ShowHint(HINT, "battle.hint.nextStep")
        .AllocateArrow(ARROW)
        .ShowArrow(ARROW, "battle.arrow.nextStage", 120)
        .StartHighlight("battle.nextStepBtn")
        .AppendStep(new SetRedManaOnCards())
        .WaitForTrigger(new TriggerAnyBattleStageChange(), "b2.nextBtnPress.{0}")
        .HideArrow(ARROW)
        .StopHighlight("battle.nextStepBtn")
        .HideHint(HINT)
        .WaitForSeconds(0.5f)
        .DeactivateClickBlocker()
        .DeactivateBlackout()
        .FreeHint(HINT)
        .FreeArrow(ARROW)
    );

    /// <summary>
    /// Starts on the separate useHeroAbility hint and also requires the UnitChoose battle action;
    /// priority 100 is the highest in this class. The first wait ends when target cards are hilited
    /// on the field, then the highlight moves to the opponent field until a card there is picked.
    /// </summary>
    public static TutorialTemplate ExplainHeroAbility = new TutorialTemplate(
      "secondBattle.HeroAbility", new AllTriggers(
        new TriggerTutorialBattleState(),
        new TriggerBattleState(BattleAction.UnitChoose),
        new TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition.CanApplyUserAbility),
        new WhenBattleTutorialHint("useHeroAbility")
      ),
      new ScenarioBuilder()
        .DeactivateGameObject("battle.settings")
        .ActivateClickBlocker()
        .ActivateBlackout()
        .WaitForSeconds(0.5f)
        .AllocateHint(HINT)
        .SetHintTextAndShow(HINT, "ET_BT_USE_HERO_ABILITY")
        .ShowHint(HINT, "battle.hint.center")
        .AllocateArrow(ARROW)
        .WaitForSeconds(0.4f)
        .ShowArrow(ARROW, "battle.heroAbilityButton.arrow", 60)
        .StartHighlight("battle.heroAbility")
        .WaitForTrigger(new WhenTargetCardsHilitedOnField(), "b2.heroAbility.press")
        .StopHighlight("battle.heroAbility")
        .HideArrow(ARROW)
        .StartHighlight("battle.opponentField")
        .SetHintTextAndShow(HINT, "ET_BT_HA_PICK_CARD_TO_KILL")
        .ShowHint(HINT, "battle.hint.bottom")
        .WaitForTrigger(new WhenCardPickedOnField(), "b2.heroAbility.pickTarget")
        .WaitForSeconds(0.5f)
        .StopHighlight("battle.opponentField")
        .WaitForSeconds(0.5f)
        .DeactivateClickBlocker()
        .DeactivateBlackout()
        .FreeHint(HINT)
        .FreeArrow(ARROW)
      , priority: 100
    );
    
    /// <summary>
    /// Has no battle-state trigger: it starts on the match3.afterCollapse tutorial event under
    /// tutorialBattle2, ends on any click, and is marked complete explicitly under its own name.
    /// </summary>
    public static TutorialTemplate AfterMatch3CollapseExplainPlayerAbility = new TutorialTemplate(
      "sb.explainGemsForAbility", new AllTriggers(
        new WhenTutorialEvent("match3.afterCollapse"),
        new WhenBattleTutorialHint("tutorialBattle2")
      ),
      new ScenarioBuilder()
        .DeactivateGameObject("battle.settings")
        .ActivateClickBlocker()
        .ActivateBlackout()
        .AllocateHint(HINT)
        .SetHintTextAndShow(HINT, "ET_BT_EXPLAIN_COLLECTED_GEMS_FOR_ABILITY")
        .ShowHint(HINT, "battle.hint.center")
        .AllocateArrow(ARROW)
        .ShowArrow(ARROW, "battle.match3Result.arrow", 270)
        .StartHighlight("battle.match3Result")
        .WaitForTrigger(new TriggerAnyClick(), "b2.explainGemsForAbility")
        .StopHighlight("battle.match3Result")
        .HideHint(HINT)
        .HideArrow(ARROW)
        .DeactivateClickBlocker()
        .DeactivateBlackout()
        .FreeHint(HINT)
        .FreeArrow(ARROW)
        .MarkAsCompletedTutorial("sb.explainGemsForAbility")
    ) {
      // Set after construction because the constructor has no urgentStart parameter; TutorialItem
      // copies it when the tutorial is created.
      urgentStart = true
    };
  }

}
