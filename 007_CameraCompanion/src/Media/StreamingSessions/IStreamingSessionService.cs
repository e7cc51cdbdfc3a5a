using System;
using System.Net;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Local streaming server that raises events for clients asking for a registered connection
    /// point.
    /// </summary>
    public interface IStreamingSessionService
    {
        /// <summary>
        /// Evented when a client connects to the server.
        /// </summary>
        event EventHandler<StreamingClientConnectedEventArgs> ClientConnected;
        
        /// <summary>
        /// Indicates that a streaming error has occurred for a client.
        /// </summary>
        event EventHandler<StreamingSessionErrorEventArgs> SessionErrorOccurred;

        /// <returns>An <seealso cref="IPEndPoint"/> that will be reachable from outside the local machine.</returns>
        IPEndPoint GetConnectionEndPoint();

        /// <summary>
        /// Registers a connection point with a request. Clients connected to the local server that request a connection point
        /// with the registered request will be evented.
        /// </summary>
        /// <param name="connectionPoint">The connection point to associate with the request.</param>
        void RegisterConnectionPoint(ConnectionPoint connectionPoint);

        /// <summary>
        /// Undoes RegisterConnectionPoint; after this, clients asking for that point raise no
        /// event.
        /// </summary>
        void UnregisterConnectionPoint(ConnectionPoint connectionPoint);
    }
}
