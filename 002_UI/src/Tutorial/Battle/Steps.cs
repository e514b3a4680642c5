using System;
using System.Collections;
using Tutorial.Base;
using Tutorial.Base.Conditions;
using Tutorial.EventTriggers;
using Tutorial.EventTriggers.Cards;
using UI.Lobby;

namespace Tutorial.Battle
{
    /// <summary>
    /// A step that does its part at once.
    /// </summary>
    public class TutorialAction(Action<ITutorialExecutionContext> act) : TutorialStep
    {
        protected override IEnumerator PlayCorotine(ITutorialExecutionContext executionContext)
        {
            act(executionContext);
            yield break;
        }
    }

    /// <summary>
    /// Shows red mana on the choose-row cards that cost more than the current mana.
    /// </summary>
    public class SetRedManaOnCards() : TutorialAction(x => TutorialBattle.current.SetRedManaOnCards());

    /// <summary>
    /// Sets the player's shown mana value.
    /// </summary>
    public class SetManaValue(int mana, bool animate) : TutorialAction(x => TutorialBattle.current.SetManaValue(mana, animate));

    /// <summary>
    /// Highlights the first named card slot whose card can be chosen now.
    /// </summary>
    public class HiliteFirstCardToChoose(params string[] cardSlotObjectNames) : TutorialAction(x =>
    {
        var index = TutorialBattle.firstCardToChoose;
        if (index >= 0)
        {
            x.view.StartHighlight(x.GetTutorialObject(cardSlotObjectNames[index]));
        }
    });

    /// <summary>
    /// Shows the arrow at the anchor of the same index as the card HiliteFirstCardToChoose picked.
    /// </summary>
    public class PositionArrowOnFirstCardToChoose(float angle, string arrowName, params string[] arrowAnchorObjectNames)
        : TutorialAction(x =>
        {
            var index = TutorialBattle.firstCardToChoose;
            if (index >= 0)
            {
                x.view.ShowArrow(arrowName, x.GetTutorialObject(arrowAnchorObjectNames[index]).transform, angle, 0);
            }
        });

    public class StopAllHighlights() : TutorialAction(x => x.view.StopAllHighlights());

    /// <summary>
    /// Shows or hides the object that the named tutorial object stands in for.
    /// </summary>
    public class ActivateProxiedObject(string objectName, bool active) : TutorialAction(x =>
    {
        var proxy = x.GetTutorialObject(objectName);
        (proxy.proxiedObject ? proxy.proxiedObject : proxy.gameObject).SetActive(active);
    });

    /// <summary>
    /// Blocks every match-3 field cell except those of the named battle tutorial hint.
    /// </summary>
    public class BlockMatch3FielsToMove(string battleHintName, float value)
        : TutorialAction(x => TutorialBattle.current.BlockMatch3Field(battleHintName, value));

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
    public class ScrollToCardThatCanBeCrafted() : TutorialAction(x =>
    {
        var scrollView = CollectionPage.screen.collectionsController.GetCurrentPage().scrollView;
        scrollView.ResetPosition();
        var cardPosition = CollectionPage.Card(x).transform.localPosition;
        scrollView.MoveRelative(new UnityEngine.Vector3(-cardPosition.x, -cardPosition.y, 0));
    });

    public class HighlightCardThatCanBeCrafted() : TutorialAction(x => x.view.StartHighlight(CollectionPage.Card(x)));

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
