// Stand-in for BestHTTP's WebSocket (BestHTTP.WebSocket): its events and state; connecting, sending and closing over
// System.Net.WebSockets come with the runtime issue.
using System;

namespace BestHTTP.WebSocket;

public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);

public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

public delegate void OnWebSocketErrorDescriptionDelegate(WebSocket webSocket, string reason);

public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);

public class WebSocket
{
    public OnWebSocketMessageDelegate OnMessage;
    public OnWebSocketErrorDelegate OnError;
    public OnWebSocketErrorDescriptionDelegate OnErrorDesc;
    public OnWebSocketClosedDelegate OnClosed;
    private readonly Uri _uri;

    public WebSocket(Uri uri) => _uri = uri;

    public bool IsOpen { get; private set; }

    public HTTPRequest InternalRequest { get; } = new HTTPRequest();

    public void Open() => throw new NotImplementedException("runtime");

    public void Send(string message) => throw new NotImplementedException("runtime");

    public void Close() => throw new NotImplementedException("runtime");

    public void Dispose() => throw new NotImplementedException("runtime");
}
