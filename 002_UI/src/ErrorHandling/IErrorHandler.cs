/*
 * Callbacks for exceptions, a closed connection, app resumption and errors returned by the server.
 */
using System;
using jsonrpc.v2.packet;

namespace ErrorHandling
{
    public interface IErrorHandler
    {
        void OnException(Exception e);

        void OnConnectionClosed();

        void OnApplicationResumed();

        void OnServerSendError(JsonRpcResponce.JsonRpcResponceError error);
    }
}
