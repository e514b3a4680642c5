// Stand-in for the game server (see Server.cs): what the client loads at start-up (configuration, catalog, events,
// settings, profile, locale texts, news) and the asset bundles it downloads over HTTP.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace GameServer;

public partial class User
{
    public JsonObject profile;
    public JsonArray decks;
    public readonly JsonObject settings = new();

    // Raw events: {"id", "kind", "startTime", "endTime" (Unix seconds), "isCompleted", "parameters"}.
    public readonly List<JsonObject> events = new();
}

public partial class Server
{
    private int _lastEventId;

    [NewUser]
    private void NewUserProfile(User user)
    {
        user.profile = data["profile"].DeepClone().AsObject();
        user.decks = data["decks"].DeepClone().AsArray();
    }

    // Adds an event to the user's list and pushes it.
    public JsonObject AddEvent(User user, string kind, JsonObject parameters, DateTime start, DateTime end)
    {
        var evt = new JsonObject
        {
            ["id"] = ++_lastEventId,
            ["kind"] = kind,
            ["startTime"] = new DateTimeOffset(start).ToUnixTimeSeconds(),
            ["endTime"] = new DateTimeOffset(end).ToUnixTimeSeconds(),
            ["isCompleted"] = false,
            ["parameters"] = parameters,
        };
        user.events.Add(evt);
        PushEvents(user, new[] { evt });
        return evt;
    }

    // Pushes the changed events and the ids of those removed from the user's list.
    public void PushEvents(User user, IEnumerable<JsonObject> changed, params int[] removedIds)
    {
        Push(user, Methods.ClientUserEvents, new { events = changed, removedIds });
    }

    [Rpc(Methods.ConfigGet)]
    private object ConfigGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientConfigGet, data["configuration"]);

    [Rpc(Methods.CatalogGet)]
    private object CatalogGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientCatalogGet, data["catalog"]);

    // The user's events, once each empty timed slot has its chest; then a battle in progress again, as the client has its
    // catalog by now.
    [Rpc(Methods.UserEventsGet)]
    private object UserEventsGet(Client client, User user, JsonNode p)
    {
        FillTimedSlots(user);
        Reply(user, Methods.ClientUserEventsGet, new { user.events, removedIds = new int[0] });
        if (user.battle?.started == true)
            ResumeBattle(user);
        return null;
    }

    [Rpc(Methods.UserSettingsGet)]
    private object UserSettingsGet(Client client, User user, JsonNode p) => Reply(user, Methods.ClientUserSettingsGet, user.settings);

    [Rpc(Methods.UserSettingsSet)]
    private object UserSettingsSet(Client client, User user, JsonNode p)
    {
        user.settings[(string)p["key"]] = (string)p["value"];
        return null;
    }

    [Rpc(Methods.UserProfileGet)]
    private object UserProfileGet(Client client, User user, JsonNode p) =>
        Reply(user, Methods.ClientUserProfileGet, new { user.profile, decks = CheckedDecks(user) });

    // The texts of the asked locale, or of the first one when it has none.
    [Rpc(Methods.LocaleGet)]
    private object LocaleGet(Client client, User user, JsonNode p)
    {
        var locales = data["locales"].AsObject();
        var locale = (string)p?["locale"];
        if (locale == null || !locales.ContainsKey(locale))
            locale = locales.First().Key;
        return Reply(user, Methods.ClientLocaleGet, new { locale, texts = locales[locale] });
    }

    private object Reply(User user, string method, object parameters)
    {
        Push(user, method, parameters);
        return null;
    }

    // Tells of an app update when the client's appVersion is below the data's thresholds.
    private void SendNews(Client client, JsonNode p)
    {
        var version = (int?)p?["appVersion"] ?? 0;
        var news = data["news"];
        var type = version < (int)news["mustUpdateBelow"] ? "must" : version < (int)news["optionalUpdateBelow"] ? "optional" : null;
        if (type != null)
            Call(client, Methods.ClientNews, new { appUpdateType = type });
    }

    // bundles/manifest.json lists the data's bundles with the hash of their content; bundles/<name> is a blank bundle.
    private void MapBundles(WebApplication app)
    {
        var names = data["bundles"].AsArray().Select(n => (string)n).ToList();
        app.MapGet("/bundles/manifest.json", () => new { bundles = names.Select(name => new { name, hash = Hash(name) }) });
        app.MapGet("/bundles/{name}", (string name) => names.Contains(name) ? Results.Bytes(Bundle(name)) : Results.NotFound());
    }

    private static byte[] Bundle(string name) => Encoding.UTF8.GetBytes("blank bundle " + name);

    private static string Hash(string name) => Convert.ToHexString(SHA256.HashData(Bundle(name))).Substring(0, 16);
}
