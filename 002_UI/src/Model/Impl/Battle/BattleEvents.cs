/*
 * Turns the JSON objects of battle notifications into the model's battle types. BattleState reads
 * the whole battle: boards of cells, the card row, mana and tutorial hints, each unit built by
 * Unit.Parse against the catalog. Its static helpers are shared: Items walks a JsonArray as
 * objects, Path reads a "path" array of points, and ParseMatch3 reads a "match3" field. The turn
 * classes reuse Path and ParseMatch3 on their own payloads. DoAction, TimerInfo and UserTimerInfo
 * have only public setters, so they are filled by mapping the JSON onto their properties.
 */
using System.Collections.Generic;
using System.Linq;
using M3;
using NorleTia.JSON;

namespace Model.Impl.Battle
{
    /// <summary>
    /// "client.battle.battleState": {"currentPlayer", "gameType", "match3": {"field"}, "boards": [{"playerId", "health",
    /// "cells": [a unit {"id", "unitId", "attack", "attackType", "health"}, or {} for an empty cell]}], "row": [a unit
    /// or {}], "mana", "canApplyAbility", "tutorialHints": [{"name", "path": [{"x", "y"}]}]}.
    /// </summary>
    public class BattleState : IBattleState
    {
        public BattleState(JsonObject data, ICatalog catalog)
        {
            currentPlayer = data.GetInt64("currentPlayer");
            gameType = data.GetEnum<GameTypes>("gameType");
            match3State = ParseMatch3(data);
            // Each board keeps one BoardCell per entry of "cells", an empty {} giving a cell whose
            // unit is null, so a cell's index stays its position in the server's array.
            playersBoards = Items(data.GetArray("boards")).Select(x => new PlayerBoard
            {
                playerId = x.GetInt64("playerId"),
                health = x.GetInt("health"),
                cells = Items(x.GetArray("cells")).Select(u => new BoardCell(Unit.Parse(u, catalog))).ToList()
            }).ToList();
            // ToDictionary throws if two hints share a name, and the exception escapes the
            // constructor.
            tutorialHints = Items(data.GetArray("tutorialHints")).ToDictionary(x => x.GetString("name"), Path);
            // Entries for empty slots are null here, not removed, so positions in the row are kept
            // and readers must check for null.
            row = Items(data.GetArray("row")).Select(u => Unit.Parse(u, catalog)).ToList();
            mana = data.GetInt("mana");
            canApplyAbility = data.GetBoolean("canApplyAbility");
        }

        public IMatch3State match3State { get; private set; }
        public long currentPlayer { get; private set; }
        public GameTypes gameType { get; private set; }
        public IEnumerable<IPlayerBoard> playersBoards { get; private set; }
        public IDictionary<string, PointsPath> tutorialHints { get; private set; }
        public IList<IUnit> row { get; private set; }
        public int mana { get; private set; }
        public bool canApplyAbility { get; private set; }

        public static IMatch3State ParseMatch3(JsonObject data)
        {
            var field = data.GetObject("match3").GetObject("field");
            // The field arrives as a width and a cells string, and both go to Field.Parse.
            return new Match3State(Field.Parse(field.GetInt("width"), field.GetString("cells")));
        }

        public static IEnumerable<JsonObject> Items(JsonArray array)
        {
            // Reads the elements by index from 0 to Count - 1; the sequence is lazy, which is why
            // the constructor calls ToList on what it builds from it.
            return Enumerable.Range(0, array.Count).Select(array.GetObject);
        }

        public static PointsPath Path(JsonObject data)
        {
            // Points keep the array's order: {"path": [{"x": 1, "y": 2}, {"x": 1, "y": 3}]} gives
            // (1, 2) and then (1, 3).
            return new PointsPath(Items(data.GetArray("path")).Select(p => new Point(p.GetInt("x"), p.GetInt("y"))));
        }
    }

    public class PlayerBoard : IPlayerBoard
    {
        public long playerId { get; set; }
        public int health { get; set; }
        public IEnumerable<IBoardCell> cells { get; set; }
    }

    public class BoardCell : IBoardCell
    {
        public BoardCell(IUnit unit)
        {
            this.unit = unit;
        }

        public IUnit unit { get; private set; }
    }

    public class Unit : IUnit
    {
        public Unit(JsonObject data, ICatalog catalog)
        {
            id = data.GetInt("id");
            // Mana is copied from the catalog's prototype, while attack, attack type and health
            // come from the payload as the battle's current values.
            prototypeUnit = catalog.GetUnitById(data.GetInt("unitId"));
            info = new UnitVisualInfo
            {
                attack = data.GetInt("attack"),
                attackType = data.GetEnum<AttackType>("attackType"),
                health = data.GetInt("health"),
                mana = prototypeUnit.mana
            };
        }

        /// <summary>
        /// Null for {}, an empty cell or slot.
        /// </summary>
        public static IUnit Parse(JsonObject data, ICatalog catalog)
        {
            // A missing or zero "id" means an empty slot: {} reads as 0, so the result is null and
            // no catalog lookup is made.
            return data.GetInt("id", 0) == 0 ? null : new Unit(data, catalog);
        }

        public int id { get; private set; }
        public IUnitInfo prototypeUnit { get; private set; }

        /// <summary>
        /// The battle gives its units no effects.
        /// </summary>
        public IEnumerable<IUnitEffect> effects
        {
            get { return Enumerable.Empty<IUnitEffect>(); }
        }

        public UnitVisualInfo info { get; private set; }

        public int attack
        {
            // Both getters read info, so they cannot disagree with what the card shows.
            get { return info.attack; }
        }

        public AttackType attackType
        {
            get { return info.attackType; }
        }
    }

    /// <summary>
    /// "client.battle.turnPart": {"idUser", "path": [{"x", "y"}]}.
    /// </summary>
    public class Match3PartTurn : IUserMatch3PatrialTurn
    {
        public Match3PartTurn(JsonObject data)
        {
            userId = data.GetInt64("idUser");
            // "path" is read from the top level of the same object as "idUser".
            path = BattleState.Path(data);
        }

        public long userId { get; private set; }
        public PointsPath path { get; private set; }
    }

    /// <summary>
    /// "client.battle.turnFinish": a turnPart with "isBot" and the resulting "match3" {"field"}.
    /// </summary>
    public class Match3Turn : Match3PartTurn, IUserMatch3FinalTurn
    {
        public Match3Turn(JsonObject data) : base(data)
        {
            isBot = data.GetBoolean("isBot");
            // "match3" sits beside "idUser" and "path" in the same object, so ParseMatch3 takes
            // the whole payload.
            resultingState = BattleState.ParseMatch3(data);
        }

        public bool isBot { get; private set; }
        public IMatch3State resultingState { get; private set; }
    }

    /// <summary>
    /// "client.battle.doAction": {"action"}, what the local user is to do now.
    /// </summary>
    public class DoAction : IDoAction
    {
        public BattleAction action { get; set; }
    }

    /// <summary>
    /// "client.battle.timers": {"timers": [{"userId", "state", "isSpeedUp", "remaining", "totalDuration"}]}.
    /// </summary>
    public class TimerInfo : ITimerInfo
    {
        /// <summary>
        /// A concrete List so that Find can look up the local user's entry; received is not part of
        /// the payload and is set after parsing.
        /// </summary>
        public List<UserTimerInfo> timers { get; set; }

        /// <summary>
        /// When it arrived (game time).
        /// </summary>
        public float received;

        /// <summary>
        /// The explicit implementation hands out the same List as
        /// IEnumerable&lt;IUserTimerInfo&gt;, which the interface's covariance allows.
        /// </summary>
        IEnumerable<IUserTimerInfo> ITimerInfo.timers
        {
            get { return timers; }
        }
    }

    public class UserTimerInfo : IUserTimerInfo
    {
        public long userId { get; set; }
        public TimerState state { get; set; }
        public bool isSpeedUp { get; set; }
        public float remaining { get; set; }
        public float totalDuration { get; set; }
    }

    /// <summary>
    /// "client.battle.finish": the battle is over; its result comes as a finishBattle event.
    /// </summary>
    public class BattleEnd
    {
    }
}
