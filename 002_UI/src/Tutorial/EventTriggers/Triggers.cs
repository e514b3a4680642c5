using System;
using System.Collections.Generic;
using System.Linq;
using Model;
using Model.Chest;
using Model.Impl.EventSystemEvents;
using Tutorial.Base;
using Tutorial.EventTriggers.Lobby;

namespace Tutorial.EventTriggers
{
    /// <summary>
    /// The battle as the lessons see and steer it; the battle raises it with each state as TutorialEvents.Battle.
    /// </summary>
    public interface ITutorialBattle
    {
        /// <summary>
        /// A tutorial battle awaiting the local player.
        /// </summary>
        bool isTutorialTurn { get; }

        /// <summary>
        /// The names of the battle's tutorial hints in this state.
        /// </summary>
        IEnumerable<string> hints { get; }

        BattleAction action { get; }

        /// <summary>
        /// The cards to choose from, left to right: the type, if any, and whether the player can apply it now.
        /// </summary>
        (UnitType? type, bool canApply)[] chooseRow { get; }

        bool canApplyAbility { get; }

        /// <summary>
        /// Shows red mana on the choose-row cards that cost more than the current mana.
        /// </summary>
        void SetRedManaOnCards();

        void SetManaValue(int mana, bool animate);

        /// <summary>
        /// Blocks every match-3 field cell except those of the named tutorial hint, until the move is made.
        /// </summary>
        void BlockMatch3Field(string hintName, float value);
    }

    public static class TutorialBattle
    {
        public static ITutorialBattle current
        {
            get { return TutorialEvents.Last(TutorialEvents.Battle) as ITutorialBattle; }
        }

        public static bool Holds(Func<ITutorialBattle, bool> check)
        {
            return current != null && check(current);
        }

        /// <summary>
        /// The first choose-row card the player can apply now, or -1.
        /// </summary>
        public static int firstCardToChoose
        {
            get { return current == null ? -1 : Array.FindIndex(current.chooseRow, x => x.canApply); }
        }
    }

    /// <summary>
    /// Fires when the named tutorial event is raised.
    /// </summary>
    public class WhenTutorialEvent(string eventName)
        : TutorialEventTrigger(TutorialEvents.Named, x => (string)x == eventName);

    /// <summary>
    /// Holds while the active battle carries the named tutorial hint.
    /// </summary>
    public class WhenBattleTutorialHint(string hintName)
        : TutorialStateTrigger(() => TutorialBattle.Holds(x => x.hints.Contains(hintName)));

    /// <summary>
    /// Holds while the active battle is a tutorial battle awaiting the local player.
    /// </summary>
    public class TriggerTutorialBattleState()
        : TutorialStateTrigger(() => TutorialBattle.Holds(x => x.isTutorialTurn));

    /// <summary>
    /// Holds when the player must choose cards and the condition is met.
    /// </summary>
    public class TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition condition)
        : TutorialStateTrigger(() => TutorialBattle.Holds(x => Check(x, condition)))
    {
        public enum Condition
        {
            CanApplyOneCard,
            CanApplyAnyCard,
            CannotApplyAnything,
            CanApplyUserAbility
        }

        private static bool Check(ITutorialBattle battle, Condition condition)
        {
            var cards = battle.chooseRow.Count(x => x.canApply);
            switch (condition)
            {
                case Condition.CanApplyOneCard:
                    return cards == 1;
                case Condition.CanApplyAnyCard:
                    return cards > 0;
                case Condition.CannotApplyAnything:
                    return battle.chooseRow.Length > 0 && cards == 0 && !battle.canApplyAbility;
                default:
                    return battle.canApplyAbility;
            }
        }
    }

    /// <summary>
    /// Holds when the player must choose and the card in choose slot place (0-based) is of that unit type.
    /// </summary>
    public class TriggerUserNeedChooseCardsOnPlace(int place, UnitType unitType)
        : TutorialStateTrigger(() =>
            TutorialBattle.Holds(x => x.chooseRow.Length > place && x.chooseRow[place].type == unitType));

    /// <summary>
    /// Holds when the battle's expected action is that one.
    /// </summary>
    public class TriggerBattleState(BattleAction action)
        : TutorialStateTrigger(() => TutorialBattle.Holds(x => x.action == action));

    public class WhenCardSelected() : TutorialEventTrigger(TutorialEvents.CardSelected);

    public class WhenCardPlacedOnField() : TutorialEventTrigger(TutorialEvents.CardPlaced);

    public class WhenCardPickedOnField() : TutorialEventTrigger(TutorialEvents.CardPicked);

    public class WhenTargetCardsHilitedOnField() : TutorialEventTrigger(TutorialEvents.TargetsHilited);

    public class TriggerAnyBattleStageChange() : TutorialEventTrigger(TutorialEvents.BattleStage);

    /// <summary>
    /// Fires on entering view to from view from (Undefined: from any), and when tracking starts in view to.
    /// </summary>
    public class WhenViewChanged(GameViews from, GameViews to) : IGameEventTriger
    {
        public bool IsFired(string eventName, object arg)
        {
            var views = arg as GameViews[];
            if (eventName == TutorialEvents.View)
            {
                return views[1] == to && (from == GameViews.Undefined || views[0] == from);
            }

            return eventName == TutorialEvents.Started && Main.Game.GetModel().viewController.current == to;
        }
    }

    /// <summary>
    /// Holds while the chest in that slot (1-based) is in that state, in the lobby, where the chests are.
    /// </summary>
    public class WhenChestInState(int slotIndex, ChestInSlotState state) : TutorialStateTrigger(() => LobbyTab.Is(null) &&
        Main.Game.GetModel().eventManager
            .GetEvent<IChestInSlot>(x => x.slotIndex == slotIndex && x.state == state) != null);

    /// <summary>
    /// Holds when chest content has been received, in the lobby.
    /// </summary>
    public class WhenChestContentIsGot()
        : TutorialStateTrigger(() => LobbyTab.Is(null) && Main.Game.GetModel().eventManager.GetEvent<ChestContentEvent>() != null);

    /// <summary>
    /// Fires when the player picks up the chest rewards.
    /// </summary>
    public class WhenChestContentIsCollected() : TutorialEventTrigger(TutorialEvents.ChestCollected);
}
