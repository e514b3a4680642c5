// Stand-in for the game server: JSON-RPC 2.0 text frames over one WebSocket per client on 127.0.0.1, users kept in
// memory, answers computed from their state and data.json. The handlers are the [Rpc] methods of the partial class
// Server, one file per area; the [NewUser] methods give a new user its starting state. A client→server call carries
// "auth": {"userId", "token"} beside "method" and "params" once the user exists; an error in a call without an id is
// sent back with "id": null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace GameServer;

[AttributeUsage(AttributeTargets.Method)]
public sealed class RpcAttribute(string method, bool anonymous = false) : Attribute
{
    public readonly string method = method;

    // Callable before the user exists: no "auth" is read.
    public readonly bool anonymous = anonymous;
}

[AttributeUsage(AttributeTargets.Method)]
public sealed class NewUserAttribute : Attribute
{
}

// Answered to the client as {"code", "message"}.
public sealed class RpcException(int code, string message) : Exception(message)
{
    public readonly int code = code;
}

public partial class User
{
    public long id;
    public string token;

    // The latest connection the user called from; pushes go there.
    public Client client;
}

public sealed class Client(HttpContext context, WebSocket socket)
{
    private readonly Channel<string> _out = Channel.CreateUnbounded<string>();

    public void Send(string text) => _out.Writer.TryWrite(text);

    // Ends the connection without a close handshake, as a dropped stream does.
    public void Abort() => context.Abort();

    internal async Task Run(Action<string> handle, CancellationToken stop)
    {
        var pump = Pump();
        var buffer = new byte[8192];
        var message = new MemoryStream();
        try
        {
            while (true)
            {
                var r = await socket.ReceiveAsync(buffer, stop);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    break;
                }
                message.Write(buffer, 0, r.Count);
                if (r.EndOfMessage)
                {
                    handle(Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length));
                    message.SetLength(0);
                }
            }
        }
        catch (Exception e) when (e is WebSocketException || e is OperationCanceledException || e is IOException)
        {
        }
        _out.Writer.TryComplete();
        await pump;
    }

    private async Task Pump()
    {
        try
        {
            await foreach (var text in _out.Reader.ReadAllAsync())
                await socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        catch (Exception e) when (e is WebSocketException || e is ObjectDisposedException || e is IOException)
        {
        }
    }
}

public partial class Server : IDisposable
{
    private readonly WebApplication _app;
    private readonly Dictionary<string, (RpcAttribute rpc, Func<Client, User, JsonNode, object> call)> _handlers = new();
    private readonly List<Action<User>> _newUser = new();
    private readonly object _sync = new();

    public static void Main(string[] args)
    {
        using var server = Start(int.Parse(args[0]));
        Console.WriteLine("Game server on " + server.url);
        server._app.WaitForShutdown();
    }

    // Port 0 takes a free one.
    public static Server Start(int port) => new Server(port);

    private Server(int port)
    {
        foreach (var m in GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
        {
            var rpc = m.GetCustomAttribute<RpcAttribute>();
            if (rpc != null)
                _handlers[rpc.method] = (rpc, m.CreateDelegate<Func<Client, User, JsonNode, object>>(this));
            if (m.GetCustomAttribute<NewUserAttribute>() != null)
                _newUser.Add(m.CreateDelegate<Action<User>>(this));
        }
        var builder = WebApplication.CreateBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:" + port);
        _app = builder.Build();
        _app.UseWebSockets();
        MapBundles(_app);
        _app.Map("/", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                return;
            }
            var client = new Client(context, await context.WebSockets.AcceptWebSocketAsync());
            await client.Run(text => Handle(client, text), _app.Lifetime.ApplicationStopping);
        });
        _app.StartAsync().GetAwaiter().GetResult();
        httpUrl = new Uri(_app.Urls.First() + "/");
        url = new Uri("ws://" + httpUrl.Authority + "/");
    }

    public JsonObject data { get; } = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json"))).AsObject();

    public Dictionary<long, User> users { get; } = new();

    public Uri url { get; }

    public Uri httpUrl { get; }

    // Calls a client.* method on the user's latest connection.
    public void Push(User user, string method, object parameters) => Call(user.client, method, parameters);

    public void Drop(long userId) => users[userId].client?.Abort();

    public void Dispose() => _app.DisposeAsync().AsTask().GetAwaiter().GetResult();

    private static void Call(Client client, string method, object parameters)
    {
        client?.Send(JsonSerializer.Serialize(new { jsonrpc = "2.0", method, @params = parameters }));
    }

    private void Handle(Client client, string text)
    {
        JsonNode id = null;
        object response;
        try
        {
            var message = JsonNode.Parse(text);
            id = message["id"];
            var method = (string)message["method"];
            if (method == null || !_handlers.TryGetValue(method, out var handler))
                throw new RpcException(-32601, "Method not found: " + method);
            lock (_sync)
            {
                var user = handler.rpc.anonymous ? null : Authenticate(client, message["auth"]);
                var result = handler.call(client, user, message["params"]);
                if (id == null)
                    return;
                response = new { jsonrpc = "2.0", id, result };
            }
        }
        catch (Exception e)
        {
            response = new { jsonrpc = "2.0", id, error = new { code = (e as RpcException)?.code ?? -32603, message = e.Message } };
        }
        client.Send(JsonSerializer.Serialize(response));
    }

    private User Authenticate(Client client, JsonNode auth)
    {
        if (!users.TryGetValue((long?)auth?["userId"] ?? 0, out var user) || user.token != (string)auth["token"])
            throw new RpcException(-32001, "Unknown user");
        user.client = client;
        return user;
    }
}
