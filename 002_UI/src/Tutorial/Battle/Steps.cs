using System.Collections;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Cards;
using UI.Lobby;

namespace Tutorial.Battle
{
    /// <summary>
    /// Shows red mana on the choose-row cards that cost more than the current mana.
    /// </summary>
    public class SetRedManaOnCards : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            TutorialBattle.current.SetRedManaOnCards();
            yield break;
        }
    }

    /// <summary>
    /// Sets the player's shown mana value.
    /// </summary>
    public class SetManaValue(int mana, bool animate) : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            TutorialBattle.current.SetManaValue(mana, animate);
            yield break;
        }
    }

    /// <summary>
    /// Highlights the first named card slot whose card can be chosen now.
    /// </summary>
    public class HiliteFirstCardToChoose(params string[] cardSlotObjectNames) : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            var index = TutorialBattle.firstCardToChoose;
            if (index >= 0)
            {
                executionContext.view.StartHighlight(executionContext.GetTutorialObject(cardSlotObjectNames[index]));
            }

            yield break;
        }
    }

    /// <summary>
    /// Shows the arrow at the anchor of the same index as the card HiliteFirstCardToChoose picked.
    /// </summary>
    public class PositionArrowOnFirstCardToChoose(float angle, string arrowName, params string[] arrowAnchorObjectNames)
        : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            var index = TutorialBattle.firstCardToChoose;
            if (index >= 0)
            {
                var anchor = executionContext.GetTutorialObject(arrowAnchorObjectNames[index]);
                executionContext.view.ShowArrow(arrowName, anchor.transform, angle, 0);
            }

            yield break;
        }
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
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            var proxy = executionContext.GetTutorialObject(objectName);
            (proxy.proxiedObject ? proxy.proxiedObject : proxy.gameObject).SetActive(active);
            yield break;
        }
    }

    /// <summary>
    /// Blocks every match-3 field cell except those of the named battle tutorial hint.
    /// </summary>
    public class BlockMatch3FielsToMove(string battleHintName, float value) : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            TutorialBattle.current.BlockMatch3Field(battleHintName, value);
            yield break;
        }
    }

    /// <summary>
    /// Met while the player is on a losing streak.
    /// </summary>
    public class IsInStreakOfLooses : ITutorialCondition
    {
        public bool IsMet() => Main.Game.GetModel().profileController.profile.losesInRow > 1;
    }

    /// <summary>
    /// Pages the lobby collection to a faction that has excess cards.
    /// </summary>
    public class SwitchToFactionPageThatHaveExcessCards : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            CollectionPage.SetToFaction(CardCollection.factionWithExcessCards.id);
    }

    /// <summary>
    /// Pages the lobby collection to the faction of the card that can be crafted from dust.
    /// </summary>
    public class SwitchToFactionPageThatHasCardCanBeCraftedFromDust : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext) =>
            CollectionPage.SetToFaction(CardCollection.cardToCraft.factionId);
    }

    /// <summary>
    /// Scrolls the collection page so that the card (tutorial object "collection.card.{unit id}") is at its start.
    /// </summary>
    public class ScrollToCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            var scrollView = CollectionPage.screen.collectionsController.GetCurrentPage().scrollView;
            scrollView.ResetPosition();
            var card = CollectionPage.Card(executionContext).transform.localPosition;
            scrollView.MoveRelative(new UnityEngine.Vector3(-card.x, -card.y, 0));
            yield break;
        }
    }

    public class HighlightCardThatCanBeCrafted : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            executionContext.view.StartHighlight(CollectionPage.Card(executionContext));
            yield break;
        }
    }

    internal static class CollectionPage
    {
        public static LobbyScreen screen
        {
            get { return (LobbyScreen)TutorialEvents.Last(TutorialEvents.LobbyTab); }
        }

        public static TutorialObject Card(ITutorialExecutionContext context)
        {
            return context.GetTutorialObject("collection.card." + CardCollection.cardToCraft.id);
        }

        public static IEnumerator SetToFaction(int factionId)
        {
            var done = false;
            screen.collectionsController.SetToFaction(factionId, () => done = true);
            while (!done)
            {
                yield return null;
            }
        }
    }
}
