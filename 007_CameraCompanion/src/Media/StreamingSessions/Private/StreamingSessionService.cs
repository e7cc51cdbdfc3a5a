/*
 * Listens on a server socket and carries each accepted connection through parsing, lookup and
 * streaming. Connection points live in a concurrent dictionary keyed by their identifier; callers
 * add and remove them while connection handlers read it. Start must come before
 * GetConnectionEndPoint, RegisterConnectionPoint and UnregisterConnectionPoint. For each
 * connection, a bad request gets 400, an unknown identifier 404, and a known one 200 followed by
 * ClientConnected and the live or playback filter chain, whose failures are reported through
 * SessionErrorOccurred. The connection's channel and socket are disposed when handling ends.
 */
namespace CameraCompanion.Media.StreamingSessions.Private {
    using System;
    using System.Collections.Concurrent;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using ApplicationStartup.Services;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.DataStreaming;
    using Telvonex.MediaStreaming.Protocols.Http;

    using Media.Streaming;

    [SingleInstance]
    internal class StreamingSessionService: IStreamingSessionService, IAutoStartedPlugin, IDisposable {
        private readonly IStreamingRequestParser streamingRequestParser;
        private readonly ITcpDataChannelProvider tcpDataChannelProvider;
        private readonly ILiveViewFilterThreadService liveViewFilterThreadService;
        private readonly IPlaybackFilterThreadService playbackFilterThreadService;
        /// <summary>
        /// Keyed by ConnectionPoint.Identifier, which is the GUID a client puts as the first path
        /// segment of its request.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, ConnectionPoint> connectionPoints;

        private readonly IServerSocket serverSocket;

        private bool isDisposed;
        private bool isStarted;


        public StreamingSessionService(
            Func<Action<Socket>, IServerSocket> serverSocketProvider, IStreamingRequestParser streamingRequestParser,
            ITcpDataChannelProvider tcpDataChannelProvider, ILiveViewFilterThreadService liveViewFilterThreadService,
            IPlaybackFilterThreadService playbackFilterThreadService) {
            this.streamingRequestParser = streamingRequestParser;
            this.tcpDataChannelProvider = tcpDataChannelProvider;
            this.liveViewFilterThreadService = liveViewFilterThreadService;
            this.playbackFilterThreadService = playbackFilterThreadService;
            this.connectionPoints = new ConcurrentDictionary<Guid, ConnectionPoint>();

            // The socket factory gets ReceiveConnection as its accept callback, so each accepted
            // socket is routed into ReceiveConnectionAsync.
            this.serverSocket = serverSocketProvider(this.ReceiveConnection);
        }

        public event EventHandler<StreamingClientConnectedEventArgs> ClientConnected;
        public event EventHandler<StreamingSessionErrorEventArgs> SessionErrorOccurred;


        public void Start() {
            this.ThrowIfDisposed();

            // Start can succeed once; a second call fails this assertion, and there is no way back
            // to the not-started state.
            Asserter.Requires(!this.isStarted, "This instance has already been started.");

            Log.Info("Starting streaming session service");
            this.serverSocket.Start();
            this.isStarted = true;

            Log.Info("Started listening to {0}", this.serverSocket.GetLocalEndPoint());
        }

        public IPEndPoint GetConnectionEndPoint() {
            this.ThrowIfDisposed();
            this.ThrowIfNotStarted();

            return this.serverSocket.GetLocalEndPoint();
        }

        public void RegisterConnectionPoint(ConnectionPoint connectionPoint) {
            Parameter.RequiresNotNull(connectionPoint);

            this.ThrowIfDisposed();
            this.ThrowIfNotStarted();

            // TryAdd refuses any identifier already present, even on a different instance, and the
            // existing entry is kept.
            if (this.connectionPoints.TryAdd(connectionPoint.Identifier, connectionPoint)) {
                Log.Info("Registered {0}. {1} connection points exist.", connectionPoint, this.connectionPoints.Count);
            } else {
                Asserter.Fail("{0} was registered twice.", connectionPoint);
            }
        }

        public void UnregisterConnectionPoint(ConnectionPoint connectionPoint) {
            Parameter.RequiresNotNull(connectionPoint);

            this.ThrowIfDisposed();
            this.ThrowIfNotStarted();

            ConnectionPoint removedConnectionPoint;
            // Removal goes by Identifier, so another instance with the same identifier removes the
            // registered one; the removed instance is what gets logged.
            if (this.connectionPoints.TryRemove(connectionPoint.Identifier, out removedConnectionPoint)) {
                Log.Info("Unregistered {0}. {1} connection points exist.", removedConnectionPoint, this.connectionPoints.Count);
            } else {
                Asserter.Fail("{0} was not registered or unregistered twice.", connectionPoint);
            }
        }

        /// <summary>
        /// Disposal only disposes the server socket; registered connection points and connections
        /// already being handled are left alone.
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        protected virtual void OnClientConnected(StreamingClientConnectedEventArgs e) {
            this.ClientConnected?.Invoke(this, e);
        }

        protected virtual void OnSessionErrorOccurred(StreamingSessionErrorEventArgs e) {
            this.SessionErrorOccurred?.Invoke(this, e);
        }

        /// <summary>
        /// Repeated calls return early, so the socket is disposed at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.isDisposed) {
                return;
            }

            if (disposing) {
                Log.Debug("Disposing");
                this.DisposeManagedResources();
            }

            this.isDisposed = true;
        }


        /// <summary>
        /// Failing to send the 400 is only logged, because the connection is closed right after in
        /// either case.
        /// </summary>
        private static async Task HandleBadStreamingRequestAsync(WriteDataAsync writeDataAsync, StreamingRequestException e, CancellationToken ct) {
            Log.Warn("Could not parse streaming request: {0}", e);

            var response = new HttpResponse(400, "Bad Request");
            try {
                await writeDataAsync(response.ToByteArray(), ct);
            } catch (DataStreamingException ex) {
                Log.Warn("Could not send HTTP response: {0}", ex);
            }
        }

        private void ReceiveConnection(Socket socket) {
            // The accept callback is synchronous, so the async handler is started and its task
            // handed to FailOnFaulted instead of being awaited; CancellationToken.None means the
            // service never cancels a connection itself.
            this.ReceiveConnectionAsync(socket, CancellationToken.None).FailOnFaulted();
        }

        private async Task ReceiveConnectionAsync(Socket socket, CancellationToken ct) {
            // The channel and its socket are released when this connection ends, on every path.
            var dataChannel = this.tcpDataChannelProvider.GetTcpDataChannel(socket);

            try {
                StreamingRequest streamingRequest;
                try {
                    // Only StreamingRequestException is turned into a 400; any other exception
                    // leaves this method after the finally block has run.
                    streamingRequest = await this.streamingRequestParser.ParseAsync(dataChannel.ReadAsync, ct);
                } catch (StreamingRequestException e) {
                    await HandleBadStreamingRequestAsync(dataChannel.WriteAsync, e, ct);
                    return;
                }

                ConnectionPoint connectionPoint;
                // The lookup happens once, when the request arrives.
                if (!this.connectionPoints.TryGetValue(streamingRequest.Identifier, out connectionPoint)) {
                    await DenyStreamingRequestAsync(dataChannel, streamingRequest, ct);
                    return;
                }

                await this.AcceptStreamingRequestAsync(dataChannel, streamingRequest, connectionPoint, ct);
            } finally {
                (dataChannel as IDisposable)?.Dispose();
                socket.Dispose();
            }
        }

        private static async Task DenyStreamingRequestAsync(IDataChannel dataChannel, StreamingRequest streamingRequest, CancellationToken ct) {
            Log.Info("Streaming request denied. Connection point {0} does not exist.", streamingRequest.Identifier);

            var response = new HttpResponse(404, "Not Found");
            try {
                await dataChannel.WriteAsync(response.ToByteArray(), ct);
            } catch (DataStreamingException e) {
                Log.Warn("Could not send HTTP response: {0}", e);
            }
        }

        private async Task AcceptStreamingRequestAsync(
            IExtendedDataChannel dataChannel, StreamingRequest streamingRequest, ConnectionPoint connectionPoint,
            CancellationToken ct) {
            Log.Info("Accepting streaming request to {0}, for position {1}.", connectionPoint, streamingRequest.Position);

            var response = new HttpResponse(200, "OK");
            try {
                // The 200 status is sent before any stream data; if it can't be written, neither
                // ClientConnected nor the filter chain runs.
                await dataChannel.WriteAsync(response.ToByteArray(), ct);
            } catch (DataStreamingException e) {
                Log.Warn("Could not send HTTP response: {0}", e);
                Log.Warn("Aborting stream request.");
                return;
            }

            var eventArgs = new StreamingClientConnectedEventArgs(connectionPoint);
            // Raised before the filter chain starts; an exception from a handler is outside the
            // filter chain's catch clauses and leaves through the finally block in
            // ReceiveConnectionAsync.
            this.OnClientConnected(eventArgs);

            await this.ExecuteFilterChainAsync(connectionPoint, streamingRequest, dataChannel, ct);
        }

        private async Task ExecuteFilterChainAsync(
            ConnectionPoint connectionPoint, StreamingRequest request, IExtendedDataChannel dataChannel, CancellationToken ct) {
            // Catch clauses are tried in order, so the first matching type picks the error kind;
            // other non-fatal exceptions map to Unknown, and fatal ones propagate.
            try {
                if (connectionPoint is LiveConnectionPoint liveConnectionPoint) {
                    await this.liveViewFilterThreadService.RunAsync(liveConnectionPoint, dataChannel, ct);
                }
                else if (connectionPoint is PlaybackConnectionPoint playbackConnectionPoint) {
                    // Position is null when the request had no position query part; the live
                    // branch never uses it.
                    await this.playbackFilterThreadService.RunAsync(playbackConnectionPoint, request.Position, dataChannel, ct);
                }
                else {
                    // Thrown inside the try, so it passes through the catch clauses below like any
                    // other failure.
                    throw Asserter.FailException("Invalid connection point: {0}", connectionPoint);
                }
            } catch (ContactException) {
                this.OnSessionErrorOccurred(new StreamingSessionErrorEventArgs(connectionPoint, StreamingSessionError.NoContact));
            } catch (UnauthorizedMediaAccessException) {
                this.OnSessionErrorOccurred(new StreamingSessionErrorEventArgs(connectionPoint, StreamingSessionError.UnauthorizedAccess));
            } catch (MediaException) {
                this.OnSessionErrorOccurred(new StreamingSessionErrorEventArgs(connectionPoint, StreamingSessionError.Unknown));
            } catch (Exception e) when (e.IsNotFatal()) {
                this.OnSessionErrorOccurred(new StreamingSessionErrorEventArgs(connectionPoint, StreamingSessionError.Unknown));
            }
        }

        private void DisposeManagedResources() {
            (this.serverSocket as IDisposable)?.Dispose();
        }

        /// <summary>
        /// Checked at the start of each public member, so use after Dispose fails fast.
        /// </summary>
        private void ThrowIfDisposed() {
            if (this.isDisposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }

        private void ThrowIfNotStarted() {
            if (!this.isStarted) {
                throw new InvalidOperationException("This instance has not been started.");
            }
        }
    }
}
