// Stand-in for the game server (see Server.cs): matchmaking finds a bot after matchSeconds; then the user and the bot
// take turns of one match-3 move, the user with a units timer (ended early by battle.action.beginTurn) and a match-3
// timer, the bot after botSeconds with the game's solver. A user who lets a turn pass gets short, sped-up timers until
// a move or battle.action.userActivity. After the given turns each, more gems taken wins; the end is a finishBattle
// event and client.battle.finish. A user's first battle is a tutorial one: until the user's first move, the user's
// states carry data.json's tutorialHints, each with a legal path. A session started mid-battle gets its info again.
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
    public int id, round, current, turns, step;
    public bool started, idle, tutorial;
    public string phase = "disabled";
    public DateTime phaseEnd;
    public float phaseSeconds;
    public readonly int[] gems = new int[2];
    public long[] players;
    public JsonArray[] boards;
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

    // The user's current deck, when it is correct, against a bot of the user's arena.
    [Rpc(Methods.BattleRequest)]
    private object BattleRequest(Client client, User user, JsonNode p)
    {
        var deck = CheckedDecks(user).FirstOrDefault(x => (int)x["id"] == (int)user.profile["currentDeckId"]);
        if (user.battle != null || deck == null || !(bool)deck["isCorrect"])
            return Reply(user, Methods.ClientBattleRequestCancelled, null);
        var arena = Find(data["catalog"]["arenas"], (int)user.profile["arenaId"]);
        var battle = user.battle = new Battle
        {
            id = ++_lastBattleId,
            players = new[] { user.id, Battle.botId },
            tutorial = (int)user.profile["battles"] == 0,
            colors = arena["fieldColors"].AsArray().Select(x => Enum.Parse<Colors>((string)x)).ToArray(),
        };
        var size = (int)rules["boardSize"];
        var botUnits = data["catalog"]["units"].AsArray().Where(x => (int)x["arenaId"] <= (int)arena["id"]).Select(x => (int)x["id"]);
        var unitId = 0;
        battle.boards = new[] { deck["units"].AsArray().Select(x => (int)x), botUnits }.Select(units => new JsonArray(units.Take(size)
            .Select(x => (JsonNode)new JsonObject { ["id"] = ++unitId, ["unitId"] = x, ["attack"] = (int)rules["unitAttack"], ["attackType"] = "single" })
            .ToArray())).ToArray();
        battle.field = new Field((int)rules["width"], (int)rules["height"]);
        Refill(battle);
        Later(user, Seconds("match"), () =>
        {
            battle.started = true;
            PushActiveInfo(user);
            BeginTurn(user, 0);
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

    private static bool IsUserPhase(User user, string phase) =>
        user.battle?.started == true && user.battle.current == 0 && user.battle.phase == phase;

    private static IEnumerable<Point> MovePath(JsonNode p) => p["path"].AsArray().Select(x => new Point((int)x["x"], (int)x["y"]));

    private void BeginTurn(User user, int player)
    {
        var battle = user.battle;
        battle.current = player;
        battle.move = new PointsPath();
        battle.round += 1 - player;
        PushState(user);
        if (player == 1)
        {
            Phase(user, "match3", Seconds("bot"), () =>
            {
                var path = Solve(battle.field);
                if (path != null)
                    Play(user, path, path);
                EndTurn(user);
            });
            return;
        }
        Push(user, Methods.ClientBattleDoAction, new { action = "match3Move" });
        Phase(user, "units", Seconds("units"), () => Match3Phase(user));
    }

    // A turn that passes with no move marks the user idle.
    private void Match3Phase(User user) => Phase(user, "match3", Seconds("match3"), () =>
    {
        user.battle.idle = true;
        EndTurn(user);
    });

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
        if (battle.current == 1 && ++battle.turns == (int)rules["turns"])
        {
            PushTimers(user);
            user.battle = null;
            FinishBattle(user, battle.gems[0] > battle.gems[1]);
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
            battle.gems[battle.current] += move.Count;
            battle.field.Remove(move);
            battle.field.Collapse();
            Refill(battle);
        }
        Push(user, Methods.ClientBattleTurnFinish, new
        {
            idUser = battle.players[battle.current],
            isBot = battle.current == 1,
            path = shown.Select(x => new { x.x, x.y }),
            match3 = Match3(battle),
        });
    }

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
        var path = battle.tutorial && battle.current == 0 && battle.gems[0] == 0 ? Solve(battle.field) : null;
        Push(user, Methods.ClientBattleBattleState, new
        {
            idExternal = battle.id,
            battle.round,
            currentPlayer = battle.players[battle.current],
            gameType = battle.tutorial ? "tutorial" : "bot",
            match3 = Match3(battle),
            boards = battle.players.Select((x, i) => new { playerId = x, cells = battle.boards[i] }),
            tutorialHints = (path == null ? new JsonArray() : rules["tutorialHints"].AsArray())
                .Select(x => new { name = (string)x, path = path.Select(p => new { p.x, p.y }) }),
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
