using Model;
using Model.Chest;
using Tutorial.Base;

namespace Tutorial.EventTriggers
{
    /// <summary>
    /// Fires when the named tutorial event is raised.
    /// </summary>
    public class WhenTutorialEvent(string eventName) : IGameEventTriger
    {
        public string eventName { get; } = eventName;
    }

    /// <summary>
    /// Holds while the battle state carries the named tutorial hint.
    /// </summary>
    public class WhenBattleTutorialHint(string hintName) : IGameEventTriger
    {
        public string hintName { get; } = hintName;
    }

    /// <summary>
    /// Holds while the active battle is a tutorial battle awaiting the local player.
    /// </summary>
    public class TriggerTutorialBattleState : IGameEventTriger
    {
    }

    /// <summary>
    /// Holds when the player must choose cards and the condition is met.
    /// </summary>
    public class TriggerUserNeedChooseCards(TriggerUserNeedChooseCards.Condition condition) : IGameEventTriger
    {
        public enum Condition
        {
            CanApplyOneCard,
            CanApplyAnyCard,
            CannotApplyAnything,
            CanApplyUserAbility
        }

        public Condition condition { get; } = condition;
    }

    /// <summary>
    /// Holds when the player must choose and the card in choose slot place (0-based) is of that unit type.
    /// </summary>
    public class TriggerUserNeedChooseCardsOnPlace(int place, UnitType unitType) : IGameEventTriger
    {
        public int place { get; } = place;
        public UnitType unitType { get; } = unitType;
    }

    /// <summary>
    /// Holds when the battle's expected action is that one.
    /// </summary>
    public class TriggerBattleState(BattleAction action) : IGameEventTriger
    {
        public BattleAction action { get; } = action;
    }

    public class WhenCardSelected : IGameEventTriger
    {
    }

    public class WhenCardPlacedOnField : IGameEventTriger
    {
    }

    public class WhenCardPickedOnField : IGameEventTriger
    {
    }

    public class WhenTargetCardsHilitedOnField : IGameEventTriger
    {
    }

    public class TriggerAnyBattleStageChange : IGameEventTriger
    {
    }

    /// <summary>
    /// Fires on entering view to from view from.
    /// </summary>
    public class WhenViewChanged(GameViews from, GameViews to) : IGameEventTriger
    {
        public GameViews from { get; } = from;
        public GameViews to { get; } = to;
    }

    /// <summary>
    /// Holds while the chest in that slot (1-based) is in that state.
    /// </summary>
    public class WhenChestInState(int slotIndex, ChestInSlotState state) : IGameEventTriger
    {
        public int slotIndex { get; } = slotIndex;
        public ChestInSlotState state { get; } = state;
    }

    /// <summary>
    /// Holds when chest content has been received.
    /// </summary>
    public class WhenChestContentIsGot : IGameEventTriger
    {
    }

    /// <summary>
    /// Fires when the player picks up the chest rewards.
    /// </summary>
    public class WhenChestContentIsCollected : IGameEventTriger
    {
    }
}
