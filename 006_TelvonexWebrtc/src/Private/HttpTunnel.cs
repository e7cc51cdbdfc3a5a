/*
 * Carries an HTTP tunnel over one WebRTC data channel. Binary frames from the peer are queued in a
 * dataflow buffer for readers, and outgoing bytes go straight to the channel. UTF-8 JSON text
 * frames form a small control protocol: HandleTextCommand parses replies and publishes them on a
 * replay subject, where OpenAsync and CloseAsync wait for the matching response after sending a
 * request. A second replay subject keeps the latest channel state, so opening can first wait for
 * the channel to reach Open. The token returned by OpenAsync is cancelled when the peer closes the
 * session or tunnel, or when the tunnel is disposed.
 */
using System;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Telvonex.Webrtc.Private.Messages;
using Telvonex.Webrtc.Private.Messages.DataChannel;
using Microsoft.Extensions.Logging;
using Microsoft.MixedReality.WebRTC;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telvonex.Webrtc.Private
{
    internal class HttpTunnel : IHttpTunnel
    {
        private readonly ILogger<HttpTunnel> logger;

        private readonly CancellationTokenSource tunnelCancellationTokenSource;
        private readonly DataChannel dataChannel;
        private readonly Action<DataChannel> onDataChannelReleased;

        /// <summary>
        /// Set only after a successful create-tunnel exchange and cleared when either side closes.
        /// OpenAsync and CloseAsync use it to skip redundant requests.
        /// </summary>
        private bool isHttpTunnelOpen;

        /// <summary>
        /// Replays every control message received in the last 20 seconds to each new subscriber. A
        /// response that arrives before WaitForMessageAsync subscribes is therefore still observed.
        /// </summary>
        private readonly ReplaySubject<DataChannelMessage> messageSubject =
            new ReplaySubject<DataChannelMessage>(TimeSpan.FromSeconds(20));

        /// <summary>
        /// Holds only the latest channel state, so a late subscriber in WaitForDataChannelOpenAsync
        /// at once sees whether the channel is already open.
        /// </summary>
        private readonly ReplaySubject<DataChannel.ChannelState> stateChangedSubject =
            new ReplaySubject<DataChannel.ChannelState>(1);

        /// <summary>
        /// Binary payloads from the peer, in arrival order. It is completed when the peer closes
        /// the tunnel or on Dispose, and further posts are declined after that.
        /// </summary>
        private readonly BufferBlock<byte[]> dataAvailableBuffer = new BufferBlock<byte[]>();

        public HttpTunnel(SessionDataChannelParameters parameters, ILogger<HttpTunnel> logger)
        {
            this.logger = logger;

            dataChannel = parameters.DataChannel;
            dataChannel.MessageReceivedEx += DataChannelMessageReceivedEx;
            dataChannel.StateChanged += DataChannelOnStateChanged;
            dataChannel.BufferingChanged += BufferingChangedHandler;
            // Seeds the state subject with the current state, so a channel that was already open
            // before construction still satisfies WaitForDataChannelOpenAsync.
            stateChangedSubject.OnNext(dataChannel.State);

            onDataChannelReleased = parameters.OnDataChannelReleased;

            // Subscribes to messageSubject here, so every close message received from now on
            // cancels the shared tunnel token.
            tunnelCancellationTokenSource = new TunnelCancellationToken(messageSubject);
        }

        public string Label => dataChannel.Label;

        public ISourceBlock<byte[]> DataAvailable => dataAvailableBuffer;

        public async Task<CancellationToken> OpenAsync(CancellationToken ct)
        {
            await WaitForDataChannelOpenAsync(ct);

            // A second call after a successful open returns the same token without sending another
            // request.
            if (isHttpTunnelOpen)
            {
                // Tunnel already open
                return tunnelCancellationTokenSource.Token;
            }

            SendMessage(new CreateHttpTunnelRequest());
            // Takes the first CreateTunnelResponse seen, including one replayed from the last 20
            // seconds. There is no timeout beyond ct, which ends the wait with
            // OperationCanceledException.
            CreateTunnelResponse response = await WaitForMessageAsync<CreateTunnelResponse>(_ => true, ct);

            // An error saying the tunnel already exists counts as success. Any other error aborts
            // the open and leaves the flag false.
            if (response.Error != null && !response.Error.Details.Why.Contains("tunnel already created"))
                throw new WebrtcException($"Failed to open tunnel: '{response.Error}'");

            isHttpTunnelOpen = true;

            return tunnelCancellationTokenSource.Token;
        }

        public async Task CloseAsync(CancellationToken ct)
        {
            if (!isHttpTunnelOpen) return;

            // Cleared before the request is sent, so a failed or timed-out close still leaves the
            // tunnel marked closed and a repeat call returns at once.
            isHttpTunnelOpen = false;

            using (var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
            {
                // If no CloseTunnelResponse arrives within 5 seconds, the wait throws
                // OperationCanceledException to the caller.
                timeoutCts.CancelAfter(TimeSpan.FromSeconds(5));

                SendMessage(new CloseTunnelRequest());
                _ = await WaitForMessageAsync<CloseTunnelResponse>(_ => true, timeoutCts.Token);
            }
        }

        public void Write(byte[] data)
        {
            try
            {
                // Raw bytes go out as a binary frame, bypassing the JSON control path.
                dataChannel.SendMessage(data);
            }
            catch (DataChannelNotOpenException)
            {
                throw new WebrtcException("Unable to write to HTTP tunnel, data channel not open.");
            }
        }

        public void Dispose()
        {
            // Completing the buffer lets readers of DataAvailable drain what is queued and then
            // finish, instead of waiting for more data.
            DataAvailable.Complete();

            dataChannel.MessageReceivedEx -= DataChannelMessageReceivedEx;
            dataChannel.StateChanged -= DataChannelOnStateChanged;
            dataChannel.BufferingChanged -= BufferingChangedHandler;

            messageSubject.Dispose();
            stateChangedSubject.Dispose();

            // Cancelling before disposing tells holders of the OpenAsync token that the tunnel is
            // gone.
            tunnelCancellationTokenSource.Cancel();
            tunnelCancellationTokenSource.Dispose();

            // Hands the channel back to its owner last, after every handler is detached.
            onDataChannelReleased(dataChannel);
        }

        private void DataChannelMessageReceivedEx(DataChannel.MessageKind messageKind, byte[] data)
        {
            switch (messageKind)
            {
                case DataChannel.MessageKind.Binary:
                    // Post returns false once the buffer is completed, so frames arriving after a
                    // close are dropped.
                    DataflowBlock.Post(dataAvailableBuffer, data);
                    break;
                case DataChannel.MessageKind.Text:
                    var textMessage = Encoding.UTF8.GetString(data);

                    HandleTextCommand(textMessage);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(messageKind), messageKind, null);
            }
        }


        private void BufferingChangedHandler(ulong previous, ulong current, ulong limit)
        {
            logger.LogCritical("##### BUFFERING CHANGED ######");
        }

        private void DataChannelOnStateChanged()
        {
            // Every transition is pushed, so WaitForDataChannelOpenAsync sees the Open state
            // whenever it arrives.
            stateChangedSubject.OnNext(dataChannel.State);
        }

        private void SendMessage(DataChannelMessage dataChannelMessage)
        {
            // Null properties are left out of the JSON, so unset request fields are not sent.
            string serializedMessage = JsonConvert.SerializeObject(dataChannelMessage, new JsonSerializerSettings
            {
                NullValueHandling = NullValueHandling.Ignore
            });
            byte[] dataBuffer = Encoding.UTF8.GetBytes(serializedMessage);

            // Pin memory to prevent garbage collection during SendMessageEx call.
            GCHandle pinnedArray = GCHandle.Alloc(dataBuffer, GCHandleType.Pinned);
            try
            {
                IntPtr dataPtr = pinnedArray.AddrOfPinnedObject();

                // The length passed is the UTF-8 byte count, not the string length, so multibyte
                // characters are sent whole.
                dataChannel.SendMessageEx(DataChannel.MessageKind.Text, dataPtr, (ulong) dataBuffer.Length);
            }
            catch (DataChannelNotOpenException)
            {
                throw new WebrtcException("Data channel closed, unable to create communication tunnel.");
            }
            finally
            {
                pinnedArray.Free();
            }
        }

        private void HandleTextCommand(string message)
        {
            try
            {
                DataChannelMessage dataChannelMessage = null;

                JObject messageObject = JsonConvert.DeserializeObject<JObject>(message);

                // Messages are routed by the "method" field and the optional "type" field. A
                // method not listed here, or a type other than those checked, leaves
                // dataChannelMessage null, and nothing is published.
                string messageType = messageObject.Value<string>("method");
                MessageDataType? messageDataType = messageObject.SelectToken("type")?.ToObject<MessageDataType>();

                switch (messageType)
                {
                    case "createTunnel":
                        if (messageDataType == MessageDataType.Response)
                            dataChannelMessage = JsonConvert.DeserializeObject<CreateTunnelResponse>(message);
                        break;
                    case "pong":
                        if (messageDataType == MessageDataType.Response)
                            dataChannelMessage = JsonConvert.DeserializeObject<PongResponse>(message);
                        break;
                    case "closeSession":
                        if (messageDataType == MessageDataType.Response)
                            dataChannelMessage = JsonConvert.DeserializeObject<CloseSessionResponse>(message);
                        break;
                    case "closeTunnel":
                        switch (messageDataType)
                        {
                            case MessageDataType.Request:
                                logger.LogDebug($"{Label}: Close tunnel requested by target");
                                dataChannelMessage = JsonConvert.DeserializeObject<CloseTunnelRequest>(message);

                                // The peer started the close, so the flag is cleared and a
                                // CloseTunnelResponse is sent back. A later CloseAsync then
                                // returns without sending its own request.
                                isHttpTunnelOpen = false;
                                SendMessage(CloseTunnelResponse.CreateFrom(dataChannelMessage.Context, false));

                                // Sent from target when it is closing the tunnel.
                                dataAvailableBuffer.Complete();
                                break;
                            case MessageDataType.Response:
                                dataChannelMessage = JsonConvert.DeserializeObject<CloseTunnelResponse>(message);
                                // Sent from target as a confirmation that the tunnel is closed.
                                dataAvailableBuffer.Complete();
                                break;
                        }

                        break;
                }

                if (dataChannelMessage != null)
                {
                    // Publishing wakes any WaitForMessageAsync waiter and, for close messages,
                    // cancels the tunnel token through TunnelCancellationToken.
                    messageSubject.OnNext(dataChannelMessage);
                }
            }
            catch (JsonException e)
            {
                logger.LogError(e, $"{Label}: Unable to deserialize incoming data channel message");
            }
            catch (WebrtcException e)
            {
                logger.LogError(e, $"{Label}: Unable to send message");
            }
            catch (ObjectDisposedException e)
            {
                logger.LogWarning(e, $"{Label}: messageSubject is disposed");
            }
        }

        private async Task<T> WaitForMessageAsync<T>(Predicate<T> condition, CancellationToken ct)
        {
            // Filters the replayed message stream to type T and completes with the first message
            // that passes the condition.
            return await messageSubject.OfType<T>()
                .FirstAsync(m => condition(m))
                .ToTask(ct);
        }

        private async Task WaitForDataChannelOpenAsync(CancellationToken ct)
        {
            var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
            // Five-second limit, linked to the caller's token.
            timeout.CancelAfter(TimeSpan.FromSeconds(5));

            try
            {
                await stateChangedSubject
                    .FirstAsync(m => m == DataChannel.ChannelState.Open)
                    .ToTask(timeout.Token);
            }
            catch (OperationCanceledException)
            {
                // Separates the local timeout from caller cancellation. Only the timeout becomes a
                // WebException; a cancelled ct rethrows the original OperationCanceledException.
                if (timeout.IsCancellationRequested && !ct.IsCancellationRequested)
                {
                    throw new WebException("Data channel state never changed to 'Open'");
                }

                throw;
            }
        }

        /// <summary>
        /// A CancellationTokenSource that cancels itself when a close message passes through the
        /// subject it watches.
        /// </summary>
        internal class TunnelCancellationToken : CancellationTokenSource
        {
            private readonly IDisposable subscription;

            public TunnelCancellationToken(ISubject<DataChannelMessage> dataChannelMessage)
            {
                subscription = dataChannelMessage.Subscribe(m =>
                {
                    // Each of these three message types means the tunnel can no longer be used.
                    if (m is CloseSessionResponse ||
                        m is CloseTunnelRequest ||
                        m is CloseTunnelResponse)
                    {
                        Cancel();
                    }
                });
            }

            protected override void Dispose(bool disposing)
            {
                // The subscription is released only on explicit disposal, which removes this
                // source's callback from the subject.
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    subscription.Dispose();
                }

                base.Dispose(disposing);
            }
        }
    }
}
