/*
 * Keeps one websocket to a signaling server and builds WebRTC sessions over it, with at most one
 * session per target id. ConnectToPeerAsync holds a one-slot lock while it connects or reuses an
 * open socket, finds or creates the target's session, and asks that session for an HTTP tunnel.
 * Outgoing messages from the service and from its sessions go into a buffer block, and a send loop
 * writes them out as JSON text frames. A receive loop parses incoming frames into messages and
 * pushes them into a subject that response waits, sessions and the error logger all observe. A
 * hello loop queues a hello every ten seconds, and DisposeAsync stops the socket and loops before
 * it disposes the sessions.
 */
using Telvonex.Webrtc.Private.Messages;
using Telvonex.Webrtc.Private.Messages.InitSession;
using Telvonex.Webrtc.Private.Messages.Signaling;
using Telvonex.Webrtc.Private.Parsers;
using Microsoft.Extensions.Logging;
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Telvonex.Webrtc.Private
{
    internal sealed class WebrtcSignalingService : IWebrtcSignalingService, IAsyncDisposable
    {
        private readonly ILogger<WebrtcSignalingService> logger;
        private readonly IIncomingMessageParser incomingMessageParser;
        private readonly Func<WebrtcSessionParameters, ISession> sessionProvider;

        /// <summary>
        /// Properties that are null are left out of the outgoing JSON.
        /// </summary>
        private readonly JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore
        };
        /// <summary>
        /// Keyed by target id, so a target maps to at most one live session.
        /// </summary>
        private readonly ConcurrentDictionary<string, ISession> sessions = new ConcurrentDictionary<string, ISession>();
        /// <summary>
        /// The receive loop reuses this 128-byte buffer, so a longer message arrives in several
        /// chunks that the loop joins.
        /// </summary>
        private readonly ArraySegment<byte> receivedMessageBuffer = new ArraySegment<byte>(new byte[128]);
        /// <summary>
        /// Every outgoing message is queued here, so only the send loop writes to the websocket.
        /// The block outlives reconnects, so anything queued while no socket is connected is sent
        /// once a new send loop runs.
        /// </summary>
        private readonly BufferBlock<IMessage> sendMessageBuffer = new BufferBlock<IMessage>();
        /// <summary>
        /// Each parsed incoming message is published here. The subject is hot, so a subscriber sees
        /// only messages pushed after it subscribed.
        /// </summary>
        private readonly Subject<Message> messageReceivedSubject = new Subject<Message>();
        /// <summary>
        /// A one-slot lock that makes ConnectToPeerAsync calls run one at a time and keeps them
        /// from overlapping DisconnectAsync.
        /// </summary>
        private readonly SemaphoreSlim createSessionLock = new SemaphoreSlim(1, 1);

        private ClientWebSocket webSocket;

        /// <summary>
        /// The three loops of the current socket share this source, and it is replaced on each new
        /// connection.
        /// </summary>
        private CancellationTokenSource websocketCts;
        private Task receiveLoop;
        private Task sendLoop;
        private Task helloLoop;

        public WebrtcSignalingService(ILogger<WebrtcSignalingService> logger,
            IIncomingMessageParser incomingMessageParser,
            Func<WebrtcSessionParameters, ISession> sessionProvider)
        {
            this.logger = logger;
            this.incomingMessageParser = incomingMessageParser;
            this.sessionProvider = sessionProvider;

            // Error responses are logged for the service's whole lifetime, and this happens in
            // addition to failing any pending WaitForMessageAsync.
            messageReceivedSubject
                .OfType<ErrorResponseMessage>()
                .Subscribe(HandleErrorMessage);
        }

        // Dispose must be explicitly called when done using any WebRTC service.
        public async ValueTask DisposeAsync()
        {
            logger.LogInformation($"Dispose started of {nameof(WebrtcSignalingService)}.");

            // Disconnect signal server, stop loops and disconnect websocket.
            await DisconnectAsync(CancellationToken.None).ConfigureAwait(false);

            // Dispose sessions.
            logger.LogDebug("Disposing sessions.");
            // The loop iterates a snapshot, because disconnected sessions can be removed from the
            // dictionary on another thread while it awaits.
            foreach (ISession session in sessions.Values.ToList())
            {
                await session.DisposeAsync();
            }

            // Dispose additional resources.
            logger.LogDebug("Disposing additional resources.");
            sessions.Clear();
            messageReceivedSubject.Dispose();
            createSessionLock.Dispose();

            logger.LogInformation($"Dispose finished of {nameof(WebrtcSignalingService)}.");
        }

        public async Task<IHttpTunnel> ConnectToPeerAsync(Target target, string signalServerAddress, string accessToken, CancellationToken ct)
        {
            // The lock is taken before the try, so a cancelled wait leaves without reaching the
            // finally that releases it.
            await createSessionLock.WaitAsync(ct);
            try
            {
                // Connect to signal server.
                await ConnectSignalingServerAsync(signalServerAddress, accessToken, ct);

                // Create session towards target.
                ISession session = await GetOrCreateSessionAsync(target, accessToken, ct);

                return await session.CreateHttpTunnelAsync(ct);
            }
            catch (WebSocketException e)
            {
                // If a session for the failed target was stored, it is removed and disposed before
                // the error is translated.
                await RemoveSessionAsync(target);

                // The HTTP status is read from the exception text. A 401 or 403 becomes
                // InvalidAccessTokenException, and any other socket failure is wrapped in
                // WebrtcException.
                if (e.Message.Contains("403") || e.Message.Contains("401"))
                {
                    logger.LogInformation($"{target}: Invalid credentials.");
                    throw new InvalidAccessTokenException("Invalid access token. Unable to connect to signal server.");
                }

                logger.LogInformation($"{target}: Unable to connect to signal server.");
                throw new WebrtcException("Unable to connect to web socket.", e);
            }
            catch (WebrtcException)
            {
                // The target's session is dropped and the WebrtcException is rethrown unchanged.
                // Other exception types pass through here without this removal.
                await RemoveSessionAsync(target);
                throw;
            }
            finally
            {
                createSessionLock.Release();
            }
        }

        /// <summary>
        /// STUN entries carry only URLs, while TURN entries also carry credentials, and STUN
        /// entries come first. For example, one STUN and two TURN servers give a list of three with
        /// the STUN entry at index 0.
        /// </summary>
        private static List<IceServer> CreateIceServersUsingSessionResponse(InitSessionResponseMessage initSessionResponse)
        {
            IEnumerable<IceServer> stunServers = initSessionResponse.StunServers.Select(server => new IceServer()
            {
                Urls = server.Urls
            });

            IEnumerable<IceServer> turnServers = initSessionResponse.TurnServers.Select(server => new IceServer()
            {
                Urls = server.Urls,
                TurnPassword = server.Password,
                TurnUserName = server.Username,
            });

            return stunServers.Concat(turnServers).ToList();
        }

        private async Task<ISession> GetOrCreateSessionAsync(Target target, string accessToken, CancellationToken ct)
        {
            // We must be connected to a target to be able to transmit data.
            if (sessions.TryGetValue(target.Id, out ISession session))
            {
                return session;
            }

            // Create a session. Sending http-connect request for target.
            logger.LogInformation($"{target}: Creating session...");
            // A fresh GUID ties the init request to its response, which the wait below matches by
            // SessionId.
            string sessionId = Guid.NewGuid().ToString();
            var initSessionRequest = InitSessionRequestMessage.CreateFrom(target, accessToken, sessionId, "data");
            // Waiting for peer-connection to be created before session can be valid.
            // Signaling server will respond with session-id and stun/turn servers needed for peer-connection.
            // The wait subscribes before the request leaves, so a response that comes back at once is not missed.
            Task<InitSessionResponseMessage> initSessionResponseTask = WaitForMessageAsync<InitSessionResponseMessage>(m => m.Data.SessionId == sessionId, ct);
            await sendMessageBuffer.SendAsync(initSessionRequest, ct);

            logger.LogInformation($"{target}:{sessionId}: Waiting for session...");
            // This wait has no timeout apart from ct. Any error response from the server ends it
            // with an exception, even one that belongs to another request.
            InitSessionResponseMessage initSessionResponse = await initSessionResponseTask;

            logger.LogInformation($"{target}:{sessionId}: Session received.");

            List<IceServer> iceServers = CreateIceServersUsingSessionResponse(initSessionResponse);
            // The shared subject is passed in so the session can watch incoming signaling messages
            // itself.
            var sessionParameters = new WebrtcSessionParameters(target, sessionId, accessToken, iceServers, messageReceivedSubject);

            session = sessionProvider.Invoke(sessionParameters);
            // Signaling messages from the session join the same send queue, and its disconnect
            // event triggers removal from the dictionary.
            session.SignallingMessageReadyToSend.Subscribe(SessionMessageReadyToSend);
            session.Disconnected.Subscribe(OnSessionDisconnected);
            // The session is stored before initialization; if initialization throws or is
            // cancelled, it is removed again.
            sessions[target.Id] = session;

            logger.LogInformation($"{target}:{sessionId}: Initializing session...");
            try
            {
                await session.InitializeAsync(ct);
            }
            catch
            {
                await RemoveSessionAsync(target);
                throw;
            }
            logger.LogInformation($"{target}:{sessionId}: Initialized session.");

            return session;
        }

        /// <summary>
        /// Awaits message that 1) has correct message type and 2) corresponds to predicate.
        /// </summary>
        private async Task<T> WaitForMessageAsync<T>(Predicate<T> condition, CancellationToken ct) where T : Message
        {
            // The filter passes either a matching T or any error response. Take(1) with ToTask
            // completes on the first one that arrives, and cancelling ct abandons the wait.
            Message message = await messageReceivedSubject
               .Where(m => (m is T tm && condition(tm)) || m is ErrorResponseMessage)
               .Take(1)
               .ToTask(ct);

            if (message is T t)
            {
                return t;
            }
            else if (message is ErrorResponseMessage e)
            {
                // The code UNAUTHORIZED maps to InvalidAccessTokenException, and any other code
                // gives a WebrtcException that carries the server's reason.
                throw e.Code == "UNAUTHORIZED"
                    ? new InvalidAccessTokenException("Invalid access token. Unable to complete signaling.")
                    : new WebrtcException($"Error connecting to target. {e.Reason}.");
            }
            else
            {
                throw new WebrtcException("Error connecting to target. Invalid message type.");
            }
        }

        private async Task ConnectSignalingServerAsync(string signalServerUrl, string accessToken, CancellationToken ct)
        {
            // An open socket is reused, so the address and token of later calls are ignored while
            // the socket stays open.
            if (webSocket != null)
            {
                if (webSocket.State == WebSocketState.Open)
                {
                    return;
                }

                // Cleanup webSocket
                websocketCts?.Cancel();
                // The old loops are cancelled and awaited before the old socket is disposed, so
                // none of them is left using a disposed socket.
                await Task.WhenAll(receiveLoop ?? Task.CompletedTask,
                                   sendLoop ?? Task.CompletedTask,
                                   helloLoop ?? Task.CompletedTask);
                webSocket.Dispose();
            }

            // Connect webSocket.
            logger.LogInformation("Connecting to signal server...");

            webSocket = new ClientWebSocket();
            // The access token travels in the query string, after the word Bearer.
            var uri = new Uri($"{signalServerUrl}/client?authorization=Bearer {accessToken}");
            await webSocket.ConnectAsync(uri, ct);

            logger.LogInformation("Connected to signal server.");

            // Start loops.
            websocketCts?.Dispose();
            // The receive and send loops start before the hello is sent, so its response can be
            // read and the queued hello can leave.
            websocketCts = new CancellationTokenSource();
            receiveLoop = Task.Run(() => ReceiveAsync(webSocket, websocketCts.Token), websocketCts.Token);
            sendLoop = Task.Run(() => SendAsync(webSocket, websocketCts.Token), websocketCts.Token);

            // Send hello and wait for response.
            logger.LogInformation("Sending hello...");
            var helloMessage = new HelloMessage(Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
            // Completion of the connect counts only after the server echoes this correlation id;
            // an error response throws instead. The wait subscribes before the hello leaves, so
            // a response that comes back at once is not missed.
            Task<HelloMessage> helloResponse = WaitForMessageAsync<HelloMessage>(m => m.CorrelationId == helloMessage.CorrelationId, ct);
            await sendMessageBuffer.SendAsync(helloMessage, ct);

            logger.LogInformation("Waiting for hello response...");
            await helloResponse;
            logger.LogInformation("Received hello response.");

            // Start periodic hello loop.
            helloLoop = Task.Run(() => PeriodicallySendHelloAsync(websocketCts.Token), websocketCts.Token);
        }

        private void SessionMessageReadyToSend(ISignalingRequestMessage message)
        {
            // Post does not wait, and the buffer block has no bound, so the message is accepted at
            // once.
            sendMessageBuffer.Post(message);
        }

        private void OnSessionDisconnected(Target target)
        {
            // Removal runs on the thread pool without being awaited, so the session's disconnect
            // callback never waits on its own disposal.
            Task.Run(() => RemoveSessionAsync(target));
        }

        private async Task RemoveSessionAsync(Target target)
        {
            // TryRemove lets only one caller dispose a given session, even when several removals
            // race.
            if (sessions.TryRemove(target.Id, out ISession session))
            {
                await session.DisposeAsync();
            }
        }

        private async Task DisconnectAsync(CancellationToken ct)
        {
            // Disconnect is triggered by Dispose or call from user.
            // We must make sure were not currently creating a new session when disconnecting.
            try
            {
                // Taking the lock keeps the socket from being torn down while ConnectToPeerAsync
                // is halfway through creating a session.
                await createSessionLock.WaitAsync(ct);
                logger.LogInformation("Signal server disconnecting...");

                // Cancel and reset send and  receive loops.
                websocketCts?.Cancel();
                websocketCts?.Dispose();
                // The source is set to null so a later connect makes a fresh one instead of
                // reusing a cancelled source.
                websocketCts = null;

                logger.LogInformation("Waiting for receive and send loop to finish...");
                // The loop fields still point at finished tasks after this, so a later disconnect
                // awaits completed tasks and returns at once.
                await Task.WhenAll(receiveLoop ?? Task.CompletedTask,
                    sendLoop ?? Task.CompletedTask,
                    helloLoop ?? Task.CompletedTask);

                logger.LogInformation("Waiting for receive and send loop to finished. Disposing websocket");

                // Gracefully close web socket connection.
                if (webSocket?.State == WebSocketState.Open || webSocket?.State == WebSocketState.CloseReceived || webSocket?.State == WebSocketState.CloseSent)
                {
                    try
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, ct);
                    }
                    catch (WebSocketException e)
                    {
                        logger.LogWarning($"Error while disconnecting websocket. {e}.");
                    }
                }

                // Dispose web socket.
                webSocket?.Dispose();
                webSocket = null;
            }
            catch (Exception e)
            {
                // Any failure during disconnect is logged and swallowed, so DisposeAsync goes on
                // to dispose the sessions.
                logger.LogCritical($"Unexpected error occurred while disconnecting: {e}.");
            }
            finally
            {
                createSessionLock.Release();
                logger.LogInformation("Signal server disconnected.");
            }
        }

        private async Task ReceiveAsync(WebSocket receiveWebSocket, CancellationToken ct)
        {
            try
            {
                logger.LogInformation("Ready to receive incoming signal server messages...");
                string messageString = string.Empty;
                while (!ct.IsCancellationRequested)
                {
                    // Chunks are appended until EndOfMessage. For example, a 300-byte message
                    // arrives as reads of 128, 128 and 44 bytes, which form one string.
                    WebSocketReceiveResult receiveResult = await receiveWebSocket.ReceiveAsync(receivedMessageBuffer, ct);
                    byte[] receivedBytes = receivedMessageBuffer.Skip(receivedMessageBuffer.Offset).Take(receiveResult.Count).ToArray();
                    messageString += Encoding.UTF8.GetString(receivedBytes);

                    // A message that is empty or only whitespace is never parsed or published.
                    if (receiveResult.EndOfMessage && !string.IsNullOrWhiteSpace(messageString))
                    {
                        logger.LogTrace($"Received signaling server message: {messageString}.");

                        // A message that cannot be parsed is dropped, with only the trace line
                        // above to record it.
                        if (incomingMessageParser.TryParse(messageString, out Message m))
                        {
                            // OnNext runs the subscribers, meaning waits, the error logger and
                            // sessions, synchronously on this loop's thread before the next read.
                            messageReceivedSubject.OnNext(m);
                        }
                        messageString = string.Empty;
                    }
                }
            }
            catch (WebSocketException e)
            {
                logger.LogWarning(e, "Signal server receive loop stopped with error.");
            }
            catch (OperationCanceledException)
            {
                // FAILSAFE: Cancellation exception is expected when disconnecting.
            }
            finally
            {
                logger.LogInformation("Stopped receiving incoming signal server messages.");
            }
        }

        private async Task SendAsync(WebSocket sendWebSocket, CancellationToken ct)
        {
            try
            {
                logger.LogInformation("Ready to send outgoing signal server messages...");
                // The loop waits for queued messages and stops on cancellation or on a socket
                // error.
                while (await sendMessageBuffer.OutputAvailableAsync(ct))
                {
                    IMessage message = await sendMessageBuffer.ReceiveAsync(ct);
                    // The queued message is serialized by its runtime type, so all of that
                    // message's own properties are written.
                    string messageJson = JsonConvert.SerializeObject(message, serializerSettings);
                    byte[] messageBytes = Encoding.UTF8.GetBytes(messageJson);

                    logger.LogTrace($"Sent message to signal server: {messageJson}");

                    // Each message goes out as a single complete text frame.
                    await sendWebSocket.SendAsync(new ArraySegment<byte>(messageBytes), WebSocketMessageType.Text, true, ct);
                }
            }
            catch (WebSocketException e)
            {
                logger.LogWarning(e, "Signal server send loop stopped with error.");
            }
            catch (OperationCanceledException)
            {
                // FAILSAFE: Cancellation exception is expected when disconnecting.
            }
            finally
            {
                logger.LogInformation("Stopped sending outgoing outgoing signal server messages.");
            }
        }

        private async Task PeriodicallySendHelloAsync(CancellationToken ct)
        {
            try
            {
                logger.LogInformation("Periodically sending hello messages...");
                while (!ct.IsCancellationRequested)
                {
                    // The delay comes first, so the first periodic hello follows the initial one
                    // by ten seconds. Responses to these hellos are not awaited.
                    await Task.Delay(TimeSpan.FromSeconds(10), ct);

                    logger.LogTrace("Sending periodic hello...");
                    var helloMessage = new HelloMessage(Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
                    await sendMessageBuffer.SendAsync(helloMessage, ct);
                }
            }
            catch (WebSocketException e)
            {
                logger.LogWarning(e, "Signal server hello loop stopped with error.");
            }
            catch (OperationCanceledException)
            {
                // FAILSAFE: Cancellation exception is expected when disconnecting.
            }
            finally
            {
                logger.LogInformation("Stopped sending hello messages.");
            }
        }

        private void HandleErrorMessage(ErrorResponseMessage errorResponseMessage)
        {
            // This handler only logs. It neither removes sessions nor fails any waits itself.
            switch (errorResponseMessage.Code)
            {
                case "SESSION_EXPIRED":
                    logger.LogWarning("Session expired, need new token.");
                    break;
                case "UNEXPECTED":
                    logger.LogWarning("Error received from signaling server: " + errorResponseMessage.Reason);
                    break;
                case "DISCONNECTED":
                    logger.LogWarning($"Failed to reach peer via signaling server. | Target ID: {errorResponseMessage.TargetId} | Error: {errorResponseMessage.Reason}");
                    break;
                default:
                    logger.LogWarning($"Error received from signaling server with unexpected error code. | Error Code: {errorResponseMessage.Code}");
                    break;
            }
        }
    }
}
