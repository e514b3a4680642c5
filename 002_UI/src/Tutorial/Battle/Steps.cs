using System;
using System.Collections;
using Tutorial.Base;
using Tutorial.Base.Conditions;

namespace Tutorial.Battle
{
    /// <summary>
    /// Shows red mana on the choose-row cards that cost more than the current mana.
    /// </summary>
    public class SetRedManaOnCards : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Sets the player's shown mana value.
    /// </summary>
    public class SetManaValue(int mana, bool animate) : TutorialStep
    {
        public int mana { get; } = mana;
        public bool animate { get; } = animate;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Highlights the first named card slot whose card can be chosen now.
    /// </summary>
    public class HiliteFirstCardToChoose(params string[] cardSlotObjectNames) : TutorialStep
    {
        public string[] cardSlotObjectNames { get; } = cardSlotObjectNames;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Shows the arrow at the anchor of the same index as the card HiliteFirstCardToChoose picked.
    /// </summary>
    public class PositionArrowOnFirstCardToChoose(float angle, string arrowName, params string[] arrowAnchorObjectNames)
        : TutorialStep
    {
        public float angle { get; } = angle;
        public string arrowName { get; } = arrowName;
        public string[] arrowAnchorObjectNames { get; } = arrowAnchorObjectNames;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    public class StopAllHighlights : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            executionContext.view.StopAllHighlights();
            yield break;
        }
    }

    /// <summary>
    /// Shows or hides the object that the named tutorial object stands in for.
    /// </summary>
    public class ActivateProxiedObject(string objectName, bool active) : TutorialStep
    {
        public string objectName { get; } = objectName;
        public bool active { get; } = active;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Blocks every match-3 field cell except those of the named battle tutorial hint.
    /// </summary>
    public class BlockMatch3FielsToMove(string battleHintName, float value) : TutorialStep
    {
        public string battleHintName { get; } = battleHintName;
        public float value { get; } = value;

        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Met while the player is on a losing streak.
    /// </summary>
    public class IsInStreakOfLooses : ITutorialCondition
    {
    }

    /// <summary>
    /// Pages the lobby collection to a faction that has excess cards.
    /// </summary>
    public class SwitchToFactionPageThatHaveExcessCards : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    /// <summary>
    /// Pages the lobby collection to the faction of the card that can be crafted from dust.
    /// </summary>
    public class SwitchToFactionPageThatHasCardCanBeCraftedFromDust : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    public class ScrollToCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }

    public class HighlightCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            throw new NotImplementedException("tutorial");
    }
}
