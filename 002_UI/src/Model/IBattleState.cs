using System.Collections.Generic;
using M3;

namespace Model
{
    /// <summary>
    /// A full battle snapshot ("client.battle.battleState").
    /// </summary>
    public interface IBattleState
    {
        IMatch3State match3State { get; }
        long currentPlayer { get; }
        GameTypes gameType { get; }
        IEnumerable<IPlayerBoard> playersBoards { get; }

        /// <summary>
        /// The battle's tutorial hints by name, each with its field path (empty for none).
        /// </summary>
        IDictionary<string, PointsPath> tutorialHints { get; }

        /// <summary>
        /// The local user's cards to choose from, left to right; null for an empty slot.
        /// </summary>
        IList<IUnit> row { get; }

        /// <summary>
        /// The local user's mana, which pays the cards' mana.
        /// </summary>
        int mana { get; }

        /// <summary>
        /// Whether the local user's gems allow the hero ability.
        /// </summary>
        bool canApplyAbility { get; }
    }

    public interface IPlayerBoard
    {
        long playerId { get; }

        /// <summary>
        /// The hero's health.
        /// </summary>
        int health { get; }
        IEnumerable<IBoardCell> cells { get; }
    }

    public interface IBoardCell
    {
        /// <summary>
        /// Null for an empty cell.
        /// </summary>
        IUnit unit { get; }
    }

    /// <summary>
    /// The end of a match-3 move: for a human the remaining path tail, for a bot the whole path, and the state
    /// after the move.
    /// </summary>
    public interface IUserMatch3FinalTurn
    {
        bool isBot { get; }
        long userId { get; }
        PointsPath path { get; }
        IMatch3State resultingState { get; }
    }

    /// <summary>
    /// One live piece of another user's finger path.
    /// </summary>
    public interface IUserMatch3PatrialTurn
    {
        long userId { get; }
        PointsPath path { get; }
    }

    /// <summary>
    /// "client.battle.doAction".
    /// </summary>
    public interface IDoAction
    {
        BattleAction action { get; }
    }

    public enum BattleAction
    {
        None,
        UnitChoose,
        Match3Move
    }

    public enum GameTypes
    {
        Tutorial,
        Bot
    }
}
