// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket) on System.Net.WebSockets.ClientWebSocket. As in BestHTTP, its
// events are raised on the main thread: here on the engine's frame loop (Engine.Post).
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Extensions;
using UnityEngine;

namespace BestHTTP.WebSocket;

public class WebSocket
{
    public Action<WebSocket, string> OnMessage;
    public Action<WebSocket, Exception> OnError;
    public Action<WebSocket, string> OnErrorDesc;
    public Action<WebSocket, ushort, string> OnClosed;
    private readonly Uri _uri;
    private readonly ClientWebSocket _socket = new ClientWebSocket();
    private bool _closing;

    public WebSocket(Uri uri) => _uri = uri;

    // Set on the frame loop, so it changes between the events that tell of it.
    public bool IsOpen { get; private set; }

    public HTTPRequest InternalRequest { get; } = new HTTPRequest();

    public void Open()
    {
        InternalRequest.State = HTTPRequestStates.Processing;
        Task.Run(Receive);
    }

    public void Send(string message)
    {
        _socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
    }

    // Starts the close handshake; OnClosed follows once it ends.
    public void Close()
    {
        if (!IsOpen)
            return;
        IsOpen = false;
        _closing = true;
        _socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Bye", CancellationToken.None)
            .ContinueWith(_ => Engine.Post(() => OnClosed?.Invoke(this, (ushort)WebSocketCloseStatus.NormalClosure, "Bye")));
    }

    // Ends the connection at once; no event follows but that of a Close before.
    public void Dispose()
    {
        _closing = true;
        _socket.Dispose();
    }

    private async Task Receive()
    {
        bool opened = false;
        var buffer = new byte[8192];
        var message = new MemoryStream();
        try
        {
            await _socket.ConnectAsync(_uri, CancellationToken.None);
            opened = true;
            Engine.Post(() => IsOpen = !_closing);
            while (true)
            {
                var r = await _socket.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close)
                {
                    if (_closing)
                        return;
                    await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                    Engine.Post(() =>
                    {
                        IsOpen = false;
                        OnClosed?.Invoke(this, (ushort)r.CloseStatus, r.CloseStatusDescription);
                    });
                    return;
                }
                message.Write(buffer, 0, r.Count);
                if (r.EndOfMessage)
                {
                    var text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                    message.SetLength(0);
                    Engine.Post(() => OnMessage?.Invoke(this, text));
                }
            }
        }
        catch (Exception e) when (!_closing)
        {
            InternalRequest.State = HTTPRequestStates.Error;
            // A stream that ends after the connection opened is one the server dropped.
            var error = opened ? ExceptionHelper.ServerClosedTCPStream() : e;
            Engine.Post(() =>
            {
                IsOpen = false;
                OnError?.Invoke(this, error);
            });
        }
        catch (Exception)
        {
            // The end of a connection this side closed.
        }
    }
}
