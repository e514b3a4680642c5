// Stand-in for the game server (see Server.cs): each user's chest slots, chestHourly events {"state", "slot", "chestId"}
// unlocked one at a time; a chest in each timed slot of the data ({"slot", "chestId"}), unlocked on its own from when it is
// put there, and put again once opened; and the content of an opened chest, a chestContent event {"chestId", "bonuses":
// [{"res", "amount", "cardId", "isNovelty"}]} credited to the user's cards by user.chest.content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace GameServer;

public partial class User
{
    // Card id → count.
    public readonly Dictionary<int, int> units = new();

    // The chests won in a tutorial battle.
    public readonly HashSet<JsonObject> tutorialChests = new();
}

public partial class Server
{
    private JsonNode ChestPrototype(int id) => Find(data["catalog"]["chestPrototypes"], id);

    private static IEnumerable<JsonObject> Events(User user, string kind) => user.events.Where(x => (string)x["kind"] == kind);

    // The user's event of that kind with the id of the params.
    private static JsonObject Event(User user, JsonNode p, string kind) =>
        Events(user, kind).FirstOrDefault(x => (int)x["id"] == (int)p["id"]) ?? throw new RpcException(-32602, "No " + kind + " event " + p["id"]);

    // An event that lasts until the client answers it.
    private JsonObject AddEvent(User user, string kind, JsonObject parameters) => AddEvent(user, kind, parameters, DateTime.UtcNow, DateTime.UtcNow);

    private void RemoveEvent(User user, JsonObject evt)
    {
        user.events.Remove(evt);
        PushEvents(user, new JsonObject[0], (int)evt["id"]);
    }

    // Puts the chest idle into the lowest free slot; the slot, or 0 when all are taken.
    private int AddChest(User user, int chestId, bool tutorial)
    {
        var taken = Events(user, "chestHourly").Select(x => (int)x["parameters"]["slot"]).ToList();
        var slot = Enumerable.Range(1, (int)data["chestSlots"]).FirstOrDefault(x => !taken.Contains(x));
        if (slot != 0)
        {
            var chest = AddEvent(user, "chestHourly", new JsonObject { ["state"] = "idle", ["slot"] = slot, ["chestId"] = chestId });
            if (tutorial)
                user.tutorialChests.Add(chest);
            StartUnlock(user);
        }
        return slot;
    }

    // With no chest of the slots active, the idle one in the lowest slot becomes active.
    private void StartUnlock(User user)
    {
        var chests = Events(user, "chestHourly").Where(x => (int)x["parameters"]["slot"] <= (int)data["chestSlots"]).ToList();
        var next = chests.Where(x => (string)x["parameters"]["state"] == "idle").MinBy(x => (int)x["parameters"]["slot"]);
        if (next != null && !chests.Any(x => (string)x["parameters"]["state"] == "active"))
            Unlock(user, next);
    }

    // Puts a chest into each empty timed slot, unlocking at once.
    private void FillTimedSlots(User user)
    {
        foreach (var timed in data["timedChestSlots"].AsArray())
            if (!Events(user, "chestHourly").Any(x => (int)x["parameters"]["slot"] == (int)timed["slot"]))
                Unlock(user, AddEvent(user, "chestHourly",
                    new JsonObject { ["state"] = "idle", ["slot"] = (int)timed["slot"], ["chestId"] = (int)timed["chestId"] }));
    }

    // The chest becomes active; its prototype's unlockSeconds later, or a tutorial battle's chest tutorialChestSeconds later,
    // ready.
    private void Unlock(User user, JsonObject next)
    {
        var seconds = user.tutorialChests.Contains(next) ? Rule("tutorialChestSeconds")
            : (int)ChestPrototype((int)next["parameters"]["chestId"])["unlockSeconds"];
        next["parameters"]["state"] = "active";
        next["startTime"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        next["endTime"] = (long)next["startTime"] + seconds;
        PushEvents(user, new[] { next });
        Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(_ =>
        {
            lock (_sync)
            {
                if (!user.events.Contains(next))
                    return;
                next["parameters"]["state"] = "ready";
                PushEvents(user, new[] { next });
                StartUnlock(user);
            }
        });
    }

    // A ready chest (or an active one whose time is up) leaves its slot for its content.
    [Rpc(Methods.UserChestOpen)]
    private object UserChestOpen(Client client, User user, JsonNode p)
    {
        var chest = Event(user, p, "chestHourly");
        if ((string)chest["parameters"]["state"] == "idle" || (long)chest["endTime"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds())
            throw new RpcException(-32602, "Chest not ready");
        RemoveEvent(user, chest);
        AddContent(user, (int)chest["parameters"]["chestId"]);
        StartUnlock(user);
        FillTimedSlots(user);
        return null;
    }

    [Rpc(Methods.UserChestContent)]
    private object UserChestContent(Client client, User user, JsonNode p)
    {
        var content = Event(user, p, "chestContent");
        foreach (var bonus in content["parameters"]["bonuses"].AsArray())
            user.units[(int)bonus["cardId"]] = user.units.GetValueOrDefault((int)bonus["cardId"]) + (int)bonus["amount"];
        RemoveEvent(user, content);
        return null;
    }

    // The chest's content event: cardsCount cards of the units up to the chest's arena, cardsMin of them ({rarity: count})
    // of those rarities; equal cards make one bonus.
    private void AddContent(User user, int chestId)
    {
        var chest = ChestPrototype(chestId);
        var pool = data["catalog"]["units"].AsArray().Where(x => (int)x["arenaId"] <= (int)chest["arenaId"]).ToList();
        var min = chest["cardsMin"].AsObject().ToDictionary(x => int.Parse(x.Key), x => (int)x.Value);
        var cards = min.SelectMany(x => Draw(pool.Where(u => (int)u["rarity"] == x.Key).ToList(), x.Value))
            .Concat(Draw(pool, (int)chest["cardsCount"] - min.Values.Sum()));
        var bonuses = new JsonArray(cards.GroupBy(x => (int)x["id"]).Select(x => (JsonNode)new JsonObject
        {
            ["res"] = "card",
            ["amount"] = x.Count(),
            ["cardId"] = x.Key,
            ["isNovelty"] = !user.units.ContainsKey(x.Key),
        }).ToArray());
        AddEvent(user, "chestContent", new JsonObject { ["chestId"] = chestId, ["bonuses"] = bonuses });
    }

    private static IEnumerable<JsonNode> Draw(List<JsonNode> pool, int count) =>
        Enumerable.Range(0, count).Select(_ => pool[Random.Shared.Next(pool.Count)]);
}
