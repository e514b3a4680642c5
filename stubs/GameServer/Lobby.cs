// Stand-in for the game server (see Server.cs): the user's collection, dust, decks, puzzles and bank. Dust is kept per
// faction; a card above its rarity's limit can be disenchanted for dust, a card below it crafted for its buyPrice. A chest
// bought in the bank comes as its chestContent event.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class User
{
    // The cards the user has looked at; the others are new.
    public readonly HashSet<int> seenUnits = new();
    public Dictionary<int, int> dust;

    // Store payments made for the user, by product id; only a test records one (no billing service runs).
    public readonly List<string> payments = new();

    // The ids of the puzzles the user has solved.
    public readonly HashSet<int> solvedPuzzles = new();
}

public partial class Server
{
    private JsonObject collectionData => data["collection"].AsObject();

    [NewUser]
    private void NewUserCollection(User user)
    {
        foreach (var unit in collectionData["startUnits"].AsObject())
        {
            user.units[int.Parse(unit.Key)] = (int)unit.Value;
            user.seenUnits.Add(int.Parse(unit.Key));
        }
        user.dust = collectionData["startDust"].AsObject().ToDictionary(x => int.Parse(x.Key), x => (int)x.Value);
    }

    // Records a store payment for the product, as the billing service would.
    public void Pay(User user, string productId)
    {
        lock (_sync)
            user.payments.Add(productId);
    }

    private static JsonNode Find(JsonNode list, int id) =>
        list.AsArray().FirstOrDefault(x => (int)x["id"] == id) ?? throw new RpcException(-32602, "Unknown id " + id);

    private int Max(JsonNode unit) => (int)collectionData["maxByRarity"][(int)unit["rarity"] - 1];

    private void PushProfile(User user) => Push(user, Methods.ClientUserProfile, new { profile = user.profile });

    // The user's decks, each marked correct when it has deckSize cards of its faction, each owned as many times as used.
    private JsonArray CheckedDecks(User user)
    {
        foreach (var deck in user.decks)
        {
            var units = deck["units"].AsArray().Select(x => (int)x).ToArray();
            deck["isCorrect"] = units.Length == (int)collectionData["deckSize"] && units.GroupBy(x => x).All(x =>
                (int)Find(data["catalog"]["units"], x.Key)["factionId"] == (int)deck["factionId"] && user.units.GetValueOrDefault(x.Key) >= x.Count());
        }
        return user.decks;
    }

    private void PushDecks(User user) => Push(user, Methods.ClientUserDecks, new { decks = CheckedDecks(user) });

    [Rpc(Methods.UserCollectionGet)]
    private object UserCollectionGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientUserCollectionGet, new
    {
        units = user.units.Select(x => new { id = x.Key, count = x.Value, isNew = !user.seenUnits.Contains(x.Key) }),
        dust = user.dust,
        maxByRarity = collectionData["maxByRarity"],
        dustByRarity = collectionData["dustByRarity"],
    });

    [Rpc(Methods.UserUnitSeen)]
    private object UserUnitSeen(Client client, User user, JsonNode p)
    {
        user.seenUnits.Add((int)p["unitId"]);
        return null;
    }

    [Rpc(Methods.UserUnitCraft)]
    private object UserUnitCraft(Client client, User user, JsonNode p)
    {
        var unit = Find(data["catalog"]["units"], (int)p["unitId"]);
        int id = (int)unit["id"], faction = (int)unit["factionId"], price = (int)unit["buyPrice"];
        if (!(bool)unit["isDustable"] || (int)unit["arenaId"] > (int)user.profile["arenaId"] || user.units.GetValueOrDefault(id) >= Max(unit) ||
            user.dust.GetValueOrDefault(faction) < price)
            throw new RpcException(-32602, "The unit cannot be crafted");
        user.dust[faction] -= price;
        user.units[id] = user.units.GetValueOrDefault(id) + 1;
        user.seenUnits.Add(id);
        PushDecks(user);
        return Reply(user, Methods.ClientOk, new { });
    }

    // Every card above its rarity's limit goes for dustByRarity dust of its faction.
    [Rpc(Methods.UserUnitsDisenchant)]
    private object UserUnitsDisenchant(Client client, User user, JsonNode p)
    {
        foreach (var unit in data["catalog"]["units"].AsArray())
        {
            var excess = user.units.GetValueOrDefault((int)unit["id"]) - Max(unit);
            if (excess <= 0)
                continue;
            user.units[(int)unit["id"]] -= excess;
            user.dust[(int)unit["factionId"]] = user.dust.GetValueOrDefault((int)unit["factionId"]) +
                                                excess * (int)collectionData["dustByRarity"][(int)unit["rarity"] - 1];
        }
        PushDecks(user);
        return Reply(user, Methods.ClientOk, new { });
    }

    [Rpc(Methods.UserDecksGet)]
    private object UserDecksGet(Client client, User user, JsonNode p)
    {
        PushDecks(user);
        return null;
    }

    // Adds the deck with a new id and makes it the current one.
    private object AddDeck(User user, JsonNode deck)
    {
        deck["id"] = user.decks.Select(x => (int)x["id"]).DefaultIfEmpty().Max() + 1;
        user.decks.Add(deck);
        user.profile["currentDeckId"] = (int)deck["id"];
        return PushDecksAndProfile(user);
    }

    private object PushDecksAndProfile(User user)
    {
        PushDecks(user);
        PushProfile(user);
        return null;
    }

    [Rpc(Methods.UserDeckCreateDefault)]
    private object UserDeckCreateDefault(Client client, User user, JsonNode p) => AddDeck(user, collectionData["defaultDeck"].DeepClone());

    [Rpc(Methods.UserDeckSelect)]
    private object UserDeckSelect(Client client, User user, JsonNode p)
    {
        user.profile["currentDeckId"] = (int)Find(user.decks, (int)p["deckId"])["id"];
        return PushDecksAndProfile(user);
    }

    // Stores the deck's cards as they come (whether it is correct is told as for every deck); a new deck (id 0) is added.
    [Rpc(Methods.UserDeckSave)]
    private object UserDeckSave(Client client, User user, JsonNode p)
    {
        if ((int)p["id"] == 0)
            return AddDeck(user, new JsonObject { ["factionId"] = (int)p["factionId"], ["units"] = p["units"].DeepClone() });
        Find(user.decks, (int)p["id"])["units"] = p["units"].DeepClone();
        return PushDecksAndProfile(user);
    }

    // The puzzles the user has solved.
    [Rpc(Methods.UserPuzzlesGet)]
    private object UserPuzzlesGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientUserPuzzlesGet, new { puzzles = user.solvedPuzzles });

    // Records a puzzle of the catalog as solved.
    [Rpc(Methods.UserPuzzleSolve)]
    private object UserPuzzleSolve(Client client, User user, JsonNode p)
    {
        user.solvedPuzzles.Add((int)Find(data["catalog"]["puzzles"], (int)p["id"])["id"]);
        return Reply(user, Methods.ClientUserPuzzleSolve, new { puzzles = user.solvedPuzzles });
    }

    // The bank's offers, less the chests of arenas above the user's.
    private IEnumerable<JsonNode> Offers(User user) => data["bank"].AsArray().Where(x => x["chestId"] == null ||
        (int)ChestPrototype((int)x["chestId"])["arenaId"] <= (int)user.profile["arenaId"]);

    [Rpc(Methods.UserBankGet)]
    private object UserBankGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientUserBankGet, new { cards = Offers(user) });

    // Buys a chest offer with soft or hard currency.
    [Rpc(Methods.UserBankBuy)]
    private object UserBankBuy(Client client, User user, JsonNode p)
    {
        var card = Offers(user).FirstOrDefault(x => (int)x["id"] == (int)p["id"] && x["chestId"] != null) ??
                   throw new RpcException(-32602, "Unknown chest offer");
        var money = (string)card["priceCurrencyType"] == "hardCurrency" ? "moneyHard" : "moneySoft";
        if ((int)user.profile[money] < (int)card["price"])
            throw new RpcException(-32602, "Not enough money");
        user.profile[money] = (int)user.profile[money] - (int)card["price"];
        PushProfile(user);
        AddContent(user, (int)card["chestId"]);
        return null;
    }

    // A store product is credited once its payment has been made; without one the purchase stays unpaid.
    [Rpc(Methods.UserBankBuyProduct)]
    private object UserBankBuyProduct(Client client, User user, JsonNode p)
    {
        var card = Offers(user).FirstOrDefault(x => (string)x["productId"] == (string)p["productId"]);
        if (card != null && user.payments.Remove((string)card["productId"]))
        {
            user.profile["moneyHard"] = (int)user.profile["moneyHard"] + (int)card["amount"];
            PushProfile(user);
        }
        return null;
    }
}
