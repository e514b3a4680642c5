// Stand-in for the game server (see Server.cs): matchmaking finds a bot after matchSeconds; the battle's first state
// comes then and the first turn startSeconds later. The user starts every other battle (the first, the third ...), the
// bot the others. A turn has a units stage and a match-3 stage: the player's mana grows by the configuration's manaAdd,
// its row of three cards (drawn from its deck, the bot's from its arena's units) places units on its board or casts
// spells, each card paid with its mana and replaced by the next; then one match-3 move. The user's units stage has a
// timer (ended early by battle.action.beginTurn) and so has its match-3 stage; the bot places what it can afford and
// plays after botSeconds with the game's solver. A user who lets a turn pass gets short, sped-up timers until a move or
// battle.action.userActivity. After a move the mover's units whose colour demands its gems meet attack, and the gems
// charge the hero ability, which kills an opponent's unit. A hero with no health left ends the battle, as do the given
// turns each, won by the healthier hero; the end is a finishBattle event and client.battle.finish. A user's first two
// battles are tutorial ones, won by the user and waiting for the lessons: their units stages, and the first battle's
// user match-3 stage until its first move, last tutorialSeconds, so that the next-stage button or the move ends them,
// and the hero ability takes tutorialAbilityGems (one a battle); the chest they win unlocks in tutorialChestSeconds.
// Their rows start with the tutorialRows, and their states carry tutorialBattle1 or 2, the first battle's user match-3
// stage until the first move the tutorialHints, each with a legal path, and tutorialExplainGemsCount after a user's
// move that made no unit attack; the second battle's useHeroAbility while the ability can be used. A session started
// mid-battle gets its info again, and with its events its state, the user's stage and the timers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using M3;
using M3.AI;
using M3.AI.API;

namespace GameServer;

public sealed class Battle
{
    public const long botId = -1;
    public int id, round, current, turns, step, tutorial, lastUnitId;
    public bool started, idle, missed;
    public string phase = "disabled";
    public DateTime phaseEnd;
    public float phaseSeconds;
    public readonly int[] gems = new int[2], charge = new int[2], mana = new int[2], heroes = new int[2];
    public long[] players;
    public JsonArray[] boards, rows;
    public int[][] decks;
    public Queue<int>[] piles;
    public Colors[] colors;
    public Field field;
    public PointsPath move = new PointsPath();
    public readonly Random random = new Random();
}

public partial class User
{
    public Battle battle;
}

public partial class Server
{
    private int _lastBattleId;

    private JsonNode rules => data["battle"];

    private float Seconds(string name) => (float)(double)rules[name + "Seconds"];

    private int Rule(string name) => (int)rules[name];

    private int AbilityGems(Battle battle) =>
        battle.tutorial > 0 ? (int)rules["tutorialAbilityGems"][battle.tutorial - 1] : Rule("abilityGems");

    // The user's current deck, when it is correct, against a bot of the user's arena.
    [Rpc(Methods.BattleRequest)]
    private object BattleRequest(Client client, User user, JsonNode p)
    {
        var deck = CheckedDecks(user).FirstOrDefault(x => (int)x["id"] == (int)user.profile["currentDeckId"]);
        if (user.battle != null || deck == null || !(bool)deck["isCorrect"])
            return Reply(user, Methods.ClientBattleRequestCancelled, null);
        var arena = Find(data["catalog"]["arenas"], (int)user.profile["arenaId"]);
        var battles = (int)user.profile["battles"];
        var battle = user.battle = new Battle
        {
            id = ++_lastBattleId,
            players = new[] { user.id, Battle.botId },
            tutorial = battles < 2 ? battles + 1 : 0,
            current = battles % 2,
            colors = arena["fieldColors"].AsArray().Select(x => Enum.Parse<Colors>((string)x)).ToArray(),
            decks = new[]
            {
                deck["units"].AsArray().Select(x => (int)x).ToArray(),
                data["catalog"]["units"].AsArray().Where(x => (int)x["arenaId"] <= (int)arena["id"]).Select(x => (int)x["id"]).ToArray(),
            },
        };
        battle.piles = new[] { new Queue<int>(battles < 2 ? rules["tutorialRows"][battles].AsArray().Select(x => (int)x) : new int[0]), new Queue<int>() };
        battle.boards = battle.players.Select(_ => new JsonArray(Enumerable.Range(0, Rule("boardSize")).Select(_ => (JsonNode)new JsonObject()).ToArray())).ToArray();
        battle.rows = Enumerable.Range(0, 2).Select(x => new JsonArray(Enumerable.Range(0, 3).Select(_ => Draw(battle, x)).ToArray())).ToArray();
        Array.Fill(battle.mana, Rule("startMana"));
        Array.Fill(battle.heroes, Rule("heroHealth"));
        battle.field = new Field(Rule("width"), Rule("height"));
        Refill(battle);
        Later(user, Seconds("match"), () =>
        {
            battle.started = true;
            PushActiveInfo(user);
            PushState(user);
            Later(user, Seconds("start"), () => BeginTurn(user, battle.current));
        });
        return null;
    }

    [Rpc(Methods.BattleRequestCancel)]
    private object BattleRequestCancel(Client client, User user, JsonNode p)
    {
        if (user.battle?.started == false)
            user.battle = null;
        return null;
    }

    // The units phase ends and the match-3 one begins.
    [Rpc(Methods.BattleActionBeginTurn)]
    private object BattleActionBeginTurn(Client client, User user, JsonNode p)
    {
        if (IsUserPhase(user, "units"))
            Match3Phase(user);
        return null;
    }

    [Rpc(Methods.BattleActionMatch3Partial)]
    private object BattleActionMatch3Partial(Client client, User user, JsonNode p)
    {
        if (IsUserPhase(user, "match3"))
            user.battle.move.AddRange(MovePath(p));
        return null;
    }

    // The whole path, its parts and this tail, is played when it is a move.
    [Rpc(Methods.BattleActionMatch3Final)]
    private object BattleActionMatch3Final(Client client, User user, JsonNode p)
    {
        if (!IsUserPhase(user, "match3"))
            return null;
        var battle = user.battle;
        var tail = MovePath(p);
        battle.move.AddRange(tail);
        battle.idle = false;
        Play(user, battle.move, tail);
        EndTurn(user);
        return null;
    }

    [Rpc(Methods.BattleActionUserActivity)]
    private object BattleActionUserActivity(Client client, User user, JsonNode p)
    {
        if (user.battle?.started == true && user.battle.idle)
        {
            user.battle.idle = false;
            PushTimers(user);
        }
        return null;
    }

    [Rpc(Methods.BattleActionPlaceCard)]
    private object BattleActionPlaceCard(Client client, User user, JsonNode p)
    {
        if (IsUserPhase(user, "units"))
        {
            Place(user.battle, 0, (int)p["card"], (int)p["x"]);
            PushState(user);
        }
        return null;
    }

    [Rpc(Methods.BattleActionHeroAbility)]
    private object BattleActionHeroAbility(Client client, User user, JsonNode p)
    {
        if (IsUserPhase(user, "units"))
        {
            var battle = user.battle;
            if (battle.charge[0] >= AbilityGems(battle) && Occupied(battle.boards[1][(int)p["x"]]))
            {
                battle.charge[0] = 0;
                battle.boards[1][(int)p["x"]] = new JsonObject();
            }
            PushState(user);
        }
        return null;
    }

    private static bool IsUserPhase(User user, string phase) =>
        user.battle?.started == true && user.battle.current == 0 && user.battle.phase == phase;

    private static IEnumerable<Point> MovePath(JsonNode p) => p["path"].AsArray().Select(x => new Point((int)x["x"], (int)x["y"]));

    private void BeginTurn(User user, int player)
    {
        var battle = user.battle;
        battle.current = player;
        battle.move = new PointsPath();
        battle.round += 1 - player;
        battle.mana[player] += (int)data["configuration"]["battle"]["manaAdd"];
        if (player == 1)
        {
            // The bot places the units it can afford on its free cells, left to right.
            for (var i = 0; i < 3; i++)
            {
                var free = battle.boards[1].ToList().FindIndex(x => !Occupied(x));
                if (free >= 0 && !IsSpell(battle.rows[1][i]))
                    Place(battle, 1, i, free);
            }
            PushState(user);
            Phase(user, "match3", Seconds("bot"), () =>
            {
                var path = Solve(battle.field);
                if (path != null)
                    Play(user, path, path);
                EndTurn(user);
            });
            return;
        }
        Push(user, Methods.ClientBattleDoAction, new { action = "unitChoose" });
        PushState(user);
        Phase(user, "units", Seconds(battle.tutorial > 0 ? "tutorial" : "units"), () => Match3Phase(user));
    }

    // The match-3 stage's action, then its state; a stage that passes with no move marks the user idle.
    private void Match3Phase(User user)
    {
        Push(user, Methods.ClientBattleDoAction, new { action = "match3Move" });
        var battle = user.battle;
        battle.phase = "match3";
        PushState(user);
        Phase(user, "match3", Seconds(battle.tutorial == 1 && battle.gems[0] == 0 ? "tutorial" : "match3"), () =>
        {
            user.battle.idle = true;
            EndTurn(user);
        });
    }

    // The state, then the user's stage and the timers, for a session started mid-battle.
    private void ResumeBattle(User user)
    {
        var battle = user.battle;
        PushState(user);
        if (battle.current == 0 && battle.phase is "units" or "match3")
            Push(user, Methods.ClientBattleDoAction, new { action = battle.phase == "units" ? "unitChoose" : "match3Move" });
        PushTimers(user);
    }

    // An idle user's phases last idleSeconds. The server waits a second longer than the client's timer.
    private void Phase(User user, string phase, float seconds, Action end)
    {
        var battle = user.battle;
        battle.phase = phase;
        battle.phaseSeconds = battle.idle && battle.current == 0 ? Seconds("idle") : seconds;
        battle.phaseEnd = DateTime.UtcNow.AddSeconds(battle.phaseSeconds);
        PushTimers(user);
        Later(user, battle.phaseSeconds + (battle.current == 0 ? 1 : 0), end);
    }

    private void Later(User user, float seconds, Action action)
    {
        var battle = user.battle;
        var step = ++battle.step;
        Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
        {
            lock (_sync)
            {
                if (user.battle == battle && battle.step == step)
                    action();
            }
        });
    }

    private void EndTurn(User user)
    {
        var battle = user.battle;
        battle.step++;
        battle.phase = "disabled";
        PushState(user);
        if (battle.heroes.Any(x => x <= 0) || ++battle.turns == 2 * Rule("turns"))
        {
            PushTimers(user);
            user.battle = null;
            FinishBattle(user, battle.tutorial > 0 || battle.heroes[0] > battle.heroes[1], battle.tutorial > 0);
            Push(user, Methods.ClientBattleFinish, new { });
            return;
        }
        BeginTurn(user, 1 - battle.current);
    }

    // A legal move takes its gems for the player; the gems above fall and the holes fill with the arena's colours.
    private void Play(User user, PointsPath move, IEnumerable<Point> shown)
    {
        var battle = user.battle;
        if (battle.field.IsMove(move))
        {
            var color = battle.field[move[0]].ToString();
            battle.gems[battle.current] += move.Count;
            battle.charge[battle.current] += move.Count;
            battle.field.Remove(move);
            battle.field.Collapse();
            Refill(battle);
            Attack(battle, battle.current, color, move.Count);
        }
        Push(user, Methods.ClientBattleTurnFinish, new
        {
            idUser = battle.players[battle.current],
            isBot = battle.current == 1,
            path = shown.Select(x => new { x.x, x.y }),
            match3 = Match3(battle),
        });
    }

    // The mover's units whose colour demands the move's gems meet attack, as the client's match-3 help assumes: the damage
    // is the attack; a Mass attack hits every opposing unit and the hero, any other the unit in front, or the hero when
    // that cell is empty.
    private void Attack(Battle battle, int player, string color, int count)
    {
        var board = battle.boards[player];
        var attacked = false;
        for (var x = 0; x < board.Count; x++)
        {
            if (!Occupied(board[x]) || !Unit(board[x])["colorDemands"].AsArray().All(d => (string)d["color"] == color && (int)d["count"] <= count))
                continue;
            attacked = true;
            var mass = (string)board[x]["attackType"] == "Mass";
            var targets = Enumerable.Range(0, board.Count).Where(y => (mass || y == x) && Occupied(battle.boards[1 - player][y])).ToList();
            targets.ForEach(y => Hit(battle, 1 - player, y, (int)board[x]["attack"]));
            if (mass || targets.Count == 0)
                battle.heroes[1 - player] -= (int)board[x]["attack"];
        }
        if (player == 0)
            battle.missed = !attacked;
    }

    private static void Hit(Battle battle, int player, int x, int damage)
    {
        var unit = battle.boards[player][x];
        unit["health"] = (int)unit["health"] - damage;
        if ((int)unit["health"] <= 0)
            battle.boards[player][x] = new JsonObject();
    }

    // The card of that row slot, when its mana is paid, goes to the player's free cell x, or as a spell hits the
    // opponent's unit there with its attack; the next card of the pile takes the slot.
    private void Place(Battle battle, int player, int card, int x)
    {
        var unit = battle.rows[player][card];
        var spell = IsSpell(unit);
        var board = battle.boards[spell ? 1 - player : player];
        var cost = (int)Unit(unit)["mana"];
        if (cost > battle.mana[player] || Occupied(board[x]) != spell)
            return;
        battle.mana[player] -= cost;
        battle.rows[player][card] = Draw(battle, player);
        if (spell)
            Hit(battle, 1 - player, x, (int)unit["attack"]);
        else
            board[x] = unit;
    }

    // The next card of the player's pile, which starts again with the deck when it runs out.
    private JsonNode Draw(Battle battle, int player)
    {
        var pile = battle.piles[player];
        if (pile.Count == 0)
            Array.ForEach(battle.decks[player], pile.Enqueue);
        var unit = Find(data["catalog"]["units"], pile.Dequeue());
        return new JsonObject
        {
            ["id"] = ++battle.lastUnitId, ["unitId"] = (int)unit["id"], ["attack"] = Rule("unitAttack"),
            ["attackType"] = (string)unit["attackType"] ?? "Single", ["health"] = Rule("unitHealth"),
        };
    }

    private JsonNode Unit(JsonNode unit) => Find(data["catalog"]["units"], (int)unit["unitId"]);

    private bool IsSpell(JsonNode unit) => (string)Unit(unit)["type"] == "Spell";

    private static bool Occupied(JsonNode cell) => cell["id"] != null;

    private static void Refill(Battle battle)
    {
        foreach (var p in battle.field.cells.Where(x => battle.field[x] == null))
            battle.field[p] = battle.colors[battle.random.Next(battle.colors.Length)];
    }

    private static PointsPath Solve(Field field) =>
        Solver.Solve(field, new List<IList<Goal>> { new List<Goal>() }, new AISettings(10, 10, 5, 5), out _);

    private static object Match3(Battle battle) =>
        new { field = new { battle.field.width, battle.field.height, cells = battle.field.ToString() } };

    private void PushActiveInfo(User user) =>
        Push(user, Methods.ClientBattleBattleActiveInfo, new { arenaId = (int)user.profile["arenaId"] });

    private void PushState(User user)
    {
        var battle = user.battle;
        var t = battle.tutorial;
        var ability = battle.charge[0] >= AbilityGems(battle);
        var path = t == 1 && battle.current == 0 && battle.phase == "match3" && battle.gems[0] == 0 ? Solve(battle.field) : null;
        var names = new[] { "tutorialBattle" + t, "useHeroAbility", "tutorialExplainGemsCount" }
            .Where((x, i) => new[] { t > 0, t == 2 && ability, t == 1 && battle.missed }[i]);
        Push(user, Methods.ClientBattleBattleState, new
        {
            idExternal = battle.id,
            battle.round,
            currentPlayer = battle.players[battle.current],
            gameType = t > 0 ? "tutorial" : "bot",
            match3 = Match3(battle),
            boards = battle.players.Select((x, i) => new { playerId = x, health = battle.heroes[i], cells = battle.boards[i] }),
            row = battle.rows[0],
            mana = battle.mana[0],
            canApplyAbility = ability,
            tutorialHints = names.Select(x => new { name = x, path = new object[0] }).Concat((path == null ? new JsonArray() : rules["tutorialHints"].AsArray())
                .Select(x => new { name = (string)x, path = path.Select(p => (object)new { p.x, p.y }).ToArray() })),
        });
    }

    private void PushTimers(User user)
    {
        var battle = user.battle;
        Push(user, Methods.ClientBattleTimers, new
        {
            timers = battle.players.Select((x, i) => new
            {
                userId = x,
                state = i == battle.current ? battle.phase : "disabled",
                isSpeedUp = i == 0 && battle.idle,
                remaining = Math.Max(0, (float)(battle.phaseEnd - DateTime.UtcNow).TotalSeconds),
                totalDuration = battle.phaseSeconds,
            }),
        });
    }
}
