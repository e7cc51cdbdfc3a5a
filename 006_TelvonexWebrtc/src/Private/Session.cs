/*
 * Manages one WebRTC peer connection to a single target. Signaling messages for that target are
 * filtered from a shared observable into a buffer, and one background task reads them in order to
 * apply remote SDP, answer offers and add ICE candidates. Local SDP and ICE candidates raised by
 * the peer connection are wrapped as signaling requests carrying the session id and token, then
 * pushed out through an observable. InitializeAsync must run first, because the background task
 * waits for it before reading any message. Data channels are pooled and handed out as HTTP
 * tunnels, and a channel rejoins the pool on release if it is still open.
 */
namespace Telvonex.Webrtc.Private
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Threading.Tasks.Dataflow;
    using Telvonex.Webrtc.Private.ExtensionMethods;
    using Telvonex.Webrtc.Private.Messages;
    using Telvonex.Webrtc.Private.Messages.Signaling;
    using Microsoft.Extensions.Logging;
    using Microsoft.MixedReality.WebRTC;
    using IceCandidate = Microsoft.MixedReality.WebRTC.IceCandidate;

    internal sealed class Session : ISession, IAsyncDisposable
    {
        private const string DataChannelPrefix = "ch";
        /// <summary>
        /// Pool of idle data channels. It is filled by InitializeAsync and by tunnel release
        /// callbacks, and drained by CreateHttpTunnelAsync; a concurrent bag is used because
        /// release callbacks can come from other threads.
        /// </summary>
        private readonly ConcurrentBag<DataChannel> availableDataChannels = new ConcurrentBag<DataChannel>();
        private readonly PeerConnection peerConnection = new PeerConnection();
        /// <summary>
        /// Remote candidates that arrived before the peer connected. The list is written by the
        /// signaling task and flushed or cleared from peer connection event handlers, so every
        /// access holds iceCandidateLockObject.
        /// </summary>
        private readonly List<IceCandidate> queuedIncomingIceCandidates = new List<IceCandidate>();
        private readonly object iceCandidateLockObject = new object();
        private readonly Subject<Target> disconnectedSubject = new Subject<Target>();
        private readonly Subject<ISignalingRequestMessage> signallingMessageReadyToSendSubject = new Subject<ISignalingRequestMessage>();
        /// <summary>
        /// Gate for the signaling task. It completes with true after initialization, or with false
        /// on dispose, so the loop can still exit if InitializeAsync never finished.
        /// </summary>
        private readonly TaskCompletionSource<bool> initializedTaskCompletionSource = new TaskCompletionSource<bool>();
        /// <summary>
        /// Written only by the message subscription and read only by ProcessSignalingMessageAsync,
        /// which keeps signaling messages in arrival order.
        /// </summary>
        private readonly System.Threading.Tasks.Dataflow.BufferBlock<ISignalingMessage> signalingMessageQueue = new System.Threading.Tasks.Dataflow.BufferBlock<ISignalingMessage>();
        private readonly IDisposable receiveMessageSubscription;
        private readonly Func<SessionDataChannelParameters, IHttpTunnel> sessionDataChannelProvider;
        private readonly Task processSignalingMessageTask;
        private readonly ILogger<Session> logger;
        private readonly Target target;
        private readonly string sessionId;
        private readonly string token;
        private readonly PeerConnectionConfiguration config;
        private readonly string sessionName;
        /// <summary>
        /// Increments once per created channel, so labels run "ch-0", "ch-1", and so on for the
        /// life of the session.
        /// </summary>
        private int dataChannelLabelCounter = 0;

        public Session(ILogger<Session> logger, WebrtcSessionParameters parameters, Func<SessionDataChannelParameters, IHttpTunnel> sessionDataChannelProvider)
        {
            this.logger = logger;
            this.sessionDataChannelProvider = sessionDataChannelProvider;
            this.target = parameters.Target;
            this.sessionId = parameters.SessionId;
            this.token = parameters.Token;
            // Prefix for every log line, combining the target's string form with the session id.
            this.sessionName = $"{this.target}:{this.sessionId}";
            // MaxBundle puts all media and data on a single transport, and IceTransportType.All
            // allows both direct and relayed candidates from the supplied servers.
            this.config = new PeerConnectionConfiguration()
            {
                IceServers = parameters.IceServers,
                BundlePolicy = BundlePolicy.MaxBundle,
                IceTransportType = IceTransportType.All,
            };

            // The handlers are attached in the constructor, before InitializeAsync can run, so
            // events raised during initialization are not missed. DisposeAsync detaches the same
            // set.
            this.peerConnection.Connected += this.OnPeerConnectionConnected;
            this.peerConnection.IceStateChanged += this.OnIceStateChanged;
            this.peerConnection.IceGatheringStateChanged += this.OnIceGatheringStateChanged;
            this.peerConnection.IceCandidateReadytoSend += this.OnIceCandidateReadyToSend;
            this.peerConnection.LocalSdpReadytoSend += this.OnLocalSdpReadyToSend;
            this.peerConnection.DataChannelAdded += this.OnDataChannelAdded;
            this.peerConnection.DataChannelRemoved += this.OnPeerConnectionDataChannelRemoved;

            // Starts at once but blocks on initializedTaskCompletionSource, so messages posted in
            // the meantime stay buffered.
            this.processSignalingMessageTask = Task.Run(this.ProcessSignalingMessageAsync);

            // The single thread executing the task (this.ProcessSignalingMessageAsync) should be the only thread
            // reading from the queue (this.signalingMessageQueue), to ensure ordering of incoming messages.
            this.receiveMessageSubscription = parameters.OnMessageReceived
                .OfType<ISignalingMessage>()
                .Where(m => m.TargetId == target.Id)
                .Subscribe(n => this.signalingMessageQueue.Post(n));
        }

        public IObservable<Target> Disconnected => this.disconnectedSubject;

        public IObservable<ISignalingRequestMessage> SignallingMessageReadyToSend => this.signallingMessageReadyToSendSubject;

        /// <summary>
        /// The order matters here. The peer connection must be initialized before a data channel
        /// can be added, and the signaling loop is released only after the first channel exists in
        /// the pool. If an earlier step throws, the gate stays unset until dispose.
        /// </summary>
        public async Task InitializeAsync(CancellationToken ct)
        {
            this.logger.LogDebug($"{sessionName}: Initializing and creating initial data channel...");
            await this.peerConnection.InitializeAsync(this.config, ct);

            var dataChannel = await this.CreateDataChannelAsync(ct);
            this.availableDataChannels.Add(dataChannel);

            this.initializedTaskCompletionSource.TrySetResult(true);
        }

        /// <summary>
        /// Reuses a pooled channel when one is available, otherwise creates one. The result is
        /// wrapped through the provider with a release callback. InvalidOperationException from any
        /// of these steps becomes WebrtcException; other exceptions pass through unchanged.
        /// </summary>
        public async Task<IHttpTunnel> CreateHttpTunnelAsync(CancellationToken ct)
        {
            try
            {
                DataChannel? dataChannel;
                if (this.availableDataChannels.TryTake(out dataChannel))
                {
                    this.logger.LogDebug($"{this.sessionName}: Using existing data channel '{dataChannel.Label}'.  Total channels '{this.peerConnection.DataChannels.Count}'.");
                }
                else
                {
                    dataChannel = await this.CreateDataChannelAsync(ct);
                }

                // On release, the channel rejoins the pool only if its state is Open; closed or
                // closing channels are dropped and are not reused.
                return this.sessionDataChannelProvider(new SessionDataChannelParameters(dataChannel, ch =>
                {
                    this.logger.LogInformation($"{this.sessionName}: Data channel '{dataChannel.Label}' state '{dataChannel.State}' returned to session.");
                    if (ch.State == DataChannel.ChannelState.Open)
                    {
                        this.availableDataChannels.Add(ch);
                    }
                }));
            }
            catch (InvalidOperationException ex)
            {
                this.logger.LogDebug($"{this.sessionName}: Unable to create data channel. {ex}.");
                throw new WebrtcException("Unable to create data channel", ex);
            }
        }

        /// <summary>
        /// Handlers are detached first so no new events arrive. Subscriptions and subjects are
        /// disposed next, so no more messages are queued or published. The gate and queue
        /// completion then let the signaling loop finish any buffered messages and exit; it is
        /// awaited before the peer connection it uses is disposed.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            this.logger.LogInformation($"{sessionName}: Disposing session...");

            this.peerConnection.Connected -= this.OnPeerConnectionConnected;
            this.peerConnection.IceCandidateReadytoSend -= this.OnIceCandidateReadyToSend;
            this.peerConnection.IceStateChanged -= this.OnIceStateChanged;
            this.peerConnection.IceGatheringStateChanged -= this.OnIceGatheringStateChanged;
            this.peerConnection.LocalSdpReadytoSend -= this.OnLocalSdpReadyToSend;
            this.peerConnection.DataChannelAdded -= this.OnDataChannelAdded;
            this.peerConnection.DataChannelRemoved -= this.OnPeerConnectionDataChannelRemoved;

            // Only drops the pool's references; the channels themselves are not closed here.
            while (this.availableDataChannels.TryTake(out var _))
            {
            }

            this.receiveMessageSubscription.Dispose();
            this.disconnectedSubject.Dispose();
            this.signallingMessageReadyToSendSubject.Dispose();

            this.initializedTaskCompletionSource.TrySetResult(false);
            this.signalingMessageQueue.Complete();
            await this.processSignalingMessageTask;

            this.peerConnection.Dispose();
            this.logger.LogDebug($"{sessionName}: Session disposed.");
        }

        private async Task<DataChannel> CreateDataChannelAsync(CancellationToken ct)
        {
            if (this.peerConnection.DataChannels.Count >= 32)
            {
                this.logger.LogError("Unable to create more data channels. Need to support waiting for a channel to be free.");
                throw new NotImplementedException();
            }

            this.logger.LogInformation($"{this.sessionName}: Creating new data channel...");
            // The counter increments only after the label is built, so the first channel is
            // "ch-0".
            var label = $"{DataChannelPrefix}-{this.dataChannelLabelCounter++}";
            // Channels are both ordered and reliable, giving in-order delivery with
            // retransmission.
            var dataChannel = await this.peerConnection.AddDataChannelAsync(label, ordered: true, reliable: true, ct);
            this.logger.LogDebug($"{this.sessionName}: Created data channel '{dataChannel.Label}'.");

            return dataChannel;
        }

        /// <summary>
        /// Candidates that arrive before the connection exists are held and later added by
        /// OnPeerConnectionConnected; after connection they are applied directly.
        /// </summary>
        private void AddIceCandidate(IceCandidate candidate)
        {
            if (!this.peerConnection.IsConnected)
            {
                this.logger.LogInformation($"{this.sessionName}: Candidate queued until peer is connected.");
                lock (this.iceCandidateLockObject)
                {
                    this.queuedIncomingIceCandidates.Add(candidate);
                }

                return;
            }

            this.logger.LogDebug($"{this.sessionName}: Adding received ice candidate.");
            this.peerConnection.AddIceCandidate(candidate);
        }

        /// <summary>
        /// A message is checked for SDP, then for an ICE candidate, then for an error, and any that
        /// are present are handled. An error clears the queued candidates. Exceptions are logged
        /// per message, so one bad message does not end the loop; it ends only when the queue is
        /// completed and empty.
        /// </summary>
        private async Task ProcessSignalingMessageAsync()
        {
            await this.initializedTaskCompletionSource.Task;

            while (await this.signalingMessageQueue.OutputAvailableAsync())
            {
                try
                {
                    // This does not block, because this task is the sole reader and
                    // OutputAvailableAsync has just reported an item.
                    var response = this.signalingMessageQueue.Receive();
                    if (response.TryGetSdpMessage(out var sdpMessage))
                    {
                        await this.HandleSdpMessageAsync(sdpMessage);
                    }

                    if (response.TryGetIceCandidate(out var iceCandidate))
                    {
                        this.AddIceCandidate(iceCandidate);
                    }

                    if (response.TryGetErrorMessage(out var error))
                    {
                        this.logger.LogWarning($"{this.sessionName}: Error from signal server '{error}'.");

                        lock (this.iceCandidateLockObject)
                        {
                            this.queuedIncomingIceCandidates.Clear();
                        }

                        continue;
                    }
                }
                catch (Exception e)
                {
                    this.logger.LogError($"{this.sessionName}: Error occurred processing signaling message {e.Message}");
                }
            }
        }

        /// <summary>
        /// After an offer, CreateAnswer only starts answer generation. The answer leaves through
        /// LocalSdpReadytoSend and OnLocalSdpReadyToSend. A received answer needs only the remote
        /// description.
        /// </summary>
        private async Task HandleSdpMessageAsync(SdpMessage message)
        {
            this.logger.LogInformation($"{this.sessionName}: Setting remote description...");
            await this.peerConnection.SetRemoteDescriptionAsync(message);
            if (message.Type == SdpMessageType.Offer)
            {
                if (!this.peerConnection.CreateAnswer())
                {
                    this.logger.LogWarning($"{this.sessionName}: Failed to create an answer from the received SDP offer. '{message}'.");
                }
            }
        }

        private void OnIceGatheringStateChanged(IceGatheringState newState)
        {
            this.logger.LogInformation($"{this.sessionName}: Ice state gathering changed to '{newState}'");
        }

        private void OnDataChannelAdded(DataChannel channel)
        {
            this.logger.LogInformation($"{this.sessionName}: Data channel '{channel.Label}' added.");
        }

        private void OnPeerConnectionDataChannelRemoved(DataChannel channel)
        {
            this.logger.LogInformation($"{this.sessionName}: Data channel '{channel.Label}' removed. '{channel.PeerConnection.DataChannels.Count}' channels left.");
        }

        /// <summary>
        /// Flushes, under the lock, the candidates that AddIceCandidate queued before connection,
        /// then empties the list so none are added twice.
        /// </summary>
        private void OnPeerConnectionConnected()
        {
            this.logger.LogInformation($"{this.sessionName}: Connected successfully.");
            lock (this.iceCandidateLockObject)
            {
                if (this.queuedIncomingIceCandidates.Any())
                {
                    this.logger.LogInformation($"{this.sessionName}: Processing '{this.queuedIncomingIceCandidates.Count}' queued up ice candidates...");
                    foreach (var candidate in this.queuedIncomingIceCandidates)
                    {
                        this.logger.LogDebug($"{this.sessionName}: Adding received ice candidate.");
                        this.peerConnection.AddIceCandidate(candidate);
                    }

                    this.queuedIncomingIceCandidates.Clear();
                }
            }
        }

        /// <summary>
        /// Only Closed and Failed count as a disconnect. Pending candidates are discarded, and
        /// Disconnected is raised on a thread-pool thread rather than inside this event handler.
        /// </summary>
        private void OnIceStateChanged(IceConnectionState newState)
        {
            this.logger.LogInformation($"{this.sessionName}: ICE state changed to: {newState}.");

            if (newState == IceConnectionState.Closed
                || newState == IceConnectionState.Failed)
            {
                lock (this.iceCandidateLockObject)
                {
                    this.queuedIncomingIceCandidates.Clear();
                }

                _ = Task.Run(() => this.disconnectedSubject.OnNext(this.target));
            }
        }

        private void OnLocalSdpReadyToSend(SdpMessage message)
        {
            this.logger.LogInformation($"{this.sessionName}: OnLocalSdpReadyToSend.");

            // An Answer maps to "setSdpAnswer" with type "answer"; any other SDP type, including
            // Offer, maps to "setSdpOffer" with type "offer".
            var messageData = message.Type == SdpMessageType.Answer
                ? MessageData<Sdp>.Create(this.sessionId, "setSdpAnswer", MessageDataType.Request, new Sdp(message.Content, "answer"))
                : MessageData<Sdp>.Create(this.sessionId, "setSdpOffer", MessageDataType.Request, new Sdp(message.Content, "offer"));

            this.signallingMessageReadyToSendSubject.OnNext(SignalingRequestMessage<Sdp>.CreateFrom(this.target, this.token, messageData));
        }

        private void OnIceCandidateReadyToSend(IceCandidate candidate)
        {
            this.logger.LogInformation($"{this.sessionName}: IceCandidateReadyToSend.");

            // Copies the candidate's content, m-line index and mid into an "addIceCandidate"
            // request addressed to the same target with the session token.
            var messageData = MessageData<Messages.Signaling.IceCandidate>.Create(this.sessionId, "addIceCandidate", MessageDataType.Request, new Messages.Signaling.IceCandidate(candidate.Content, candidate.SdpMlineIndex, candidate.SdpMid));
            this.signallingMessageReadyToSendSubject.OnNext(SignalingRequestMessage<Messages.Signaling.IceCandidate>.CreateFrom(this.target, this.token, messageData));
        }
    }
}
