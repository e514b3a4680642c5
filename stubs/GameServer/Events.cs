// Stand-in for the game server (see Server.cs): the end of a battle (cups, arena, battles and losses in a row, a chest
// for a win) as a finishBattle event until battle.finish, a newArena event {"arenaId"} until user.arena.seen, and every
// few wins, until accepted, a rateUs event {"stage", "action"} until user.rateUs.
using System;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class User
{
    public int wins;
    public bool rated;
}

public partial class Server
{
    // The arena is the last one whose cups the user has; a win puts the next chest its arena offers into a free slot.
    public void FinishBattle(User user, bool win, bool tutorial = false)
    {
        lock (_sync)
        {
            var profile = user.profile;
            var result = data["battleResult"][win ? "win" : "loss"];
            var cups = Math.Max(0, (int)profile["cups"] + (int)result["cups"]);
            var arenas = data["catalog"]["arenas"].AsArray();
            var arenaId = (int)arenas.Last(x => (int)x["cups"] <= cups)["id"];
            var next = arenas.FirstOrDefault(x => (int)x["cups"] > cups);
            int slot = 0, chestId = 0;
            if (win)
            {
                var chests = data["catalog"]["chestPrototypes"].AsArray().Where(x => (int)x["arenaId"] <= arenaId).ToList();
                chestId = (int)chests[user.wins++ % chests.Count]["id"];
                slot = AddChest(user, chestId, tutorial);
            }
            if (arenaId > (int)profile["arenaId"])
                AddEvent(user, "newArena", new JsonObject { ["arenaId"] = arenaId });
            AddEvent(user, "finishBattle", new JsonObject
            {
                ["resultBattle"] = win ? "win" : "loss",
                ["cupsEarned"] = cups - (int)profile["cups"],
                ["expEarned"] = (int)result["exp"],
                ["slot"] = slot,
                ["chestId"] = chestId,
                ["currentArena"] = arenaId,
                ["nextArena"] = next == null ? 0 : (int)next["id"],
                ["cups"] = cups,
            });
            profile["cups"] = cups;
            profile["arenaId"] = arenaId;
            profile["battles"] = (int)profile["battles"] + 1;
            profile["losesInRow"] = win ? 0 : (int)profile["losesInRow"] + 1;
            PushProfile(user);
            var rateUs = data["rateUs"];
            if (win && !user.rated && user.wins % (int)rateUs["afterWins"] == 0)
                AddEvent(user, "rateUs", new JsonObject { ["stage"] = user.wins / (int)rateUs["afterWins"], ["action"] = (string)rateUs["action"] });
        }
    }

    [Rpc(Methods.BattleFinish)]
    private object BattleFinish(Client client, User user, JsonNode p)
    {
        RemoveEvent(user, Event(user, p, "finishBattle"));
        return null;
    }

    [Rpc(Methods.UserArenaSeen)]
    private object UserArenaSeen(Client client, User user, JsonNode p)
    {
        RemoveEvent(user, Event(user, p, "newArena"));
        return null;
    }

    [Rpc(Methods.UserRateUs)]
    private object UserRateUs(Client client, User user, JsonNode p)
    {
        RemoveEvent(user, Event(user, p, "rateUs"));
        user.rated = (bool)p["accepted"];
        return null;
    }
}
