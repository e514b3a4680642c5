// Stand-in for the game server (see Server.cs): users, sessions, pings and the client's error reports.
using System;
using System.Text.Json.Nodes;

namespace GameServer;

public partial class Server
{
    private long _lastUserId;

    [Rpc(Methods.UserCreate, anonymous: true)]
    private object UserCreate(Client client, User _, JsonNode p)
    {
        var user = new User { id = ++_lastUserId, token = Guid.NewGuid().ToString("N"), client = client };
        users[user.id] = user;
        _newUser.ForEach(setup => setup(user));
        SendNews(client, p);
        Call(client, Methods.ClientUserCreate, new { userId = user.id, user.token });
        return null;
    }

    [Rpc(Methods.SessionStart)]
    private object SessionStart(Client client, User user, JsonNode p)
    {
        SendNews(client, p);
        if (user.battle?.started == true)
            PushActiveInfo(user);
        return null;
    }

    [Rpc(Methods.Ping, anonymous: true)]
    private object Ping(Client client, User _, JsonNode p)
    {
        Call(client, Methods.ClientPing, p);
        return null;
    }

    [Rpc(Methods.SystemExceptionCreate, anonymous: true)]
    private object SystemExceptionCreate(Client client, User _, JsonNode p)
    {
        Console.Error.WriteLine("Client error: " + p["message"]);
        return null;
    }
}
