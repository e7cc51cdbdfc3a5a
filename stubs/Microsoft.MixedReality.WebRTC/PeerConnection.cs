// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): a peer connection over a TCP
// connection on 127.0.0.1, so its peers may be in one process or two. Once initialized a peer
// listens on 127.0.0.1; its session description names the peer and its candidate names the
// endpoint it listens on. The peer that made the offer, once it holds the answer and is given the
// other's candidate, connects to that endpoint and names itself; the other takes the connection of
// the peer whose description it holds. Each data channel is then paired with a channel of the same
// label on the other peer, and what is sent on it runs over the connection as frames (kind, label,
// payload), in order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public class PeerConnection : IDisposable
    {
        private const byte HelloFrame = 0;
        private const byte OpenFrame = 1;
        private const byte TextFrame = 2;
        private const byte BinaryFrame = 3;

        private readonly string id = Guid.NewGuid().ToString("N");
        private readonly List<DataChannel> dataChannels = new List<DataChannel>();
        private readonly object sync = new object();
        private readonly object writeSync = new object();
        private TcpListener listener;
        private SdpMessage remoteDescription;
        private TcpClient connection;
        private bool connecting;
        private bool disposed;

        public event Action Connected;

        public event Action<IceConnectionState> IceStateChanged;

        public event Action<IceGatheringState> IceGatheringStateChanged;

        public event Action<IceCandidate> IceCandidateReadytoSend;

        public event Action<SdpMessage> LocalSdpReadytoSend;

        public event Action<DataChannel> DataChannelAdded;

        public event Action<DataChannel> DataChannelRemoved;

        public bool IsConnected => Volatile.Read(ref this.connection) != null;

        public IReadOnlyList<DataChannel> DataChannels
        {
            get
            {
                lock (this.dataChannels)
                {
                    return this.dataChannels.ToList();
                }
            }
        }

        /// <summary>
        /// The configuration is ignored: the library builds its native connection from the
        /// configuration's ICE servers and settings, while this stub only starts listening on a
        /// free loopback port and reads the token once, at entry.
        /// </summary>
        public Task InitializeAsync(PeerConnectionConfiguration config = null, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            this.listener = new TcpListener(IPAddress.Loopback, 0);
            this.listener.Start();
            _ = this.AcceptAsync();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The ordered and reliable flags and the cancellation token are ignored. Every channel
        /// here runs over the one TCP connection, so it is always ordered and reliable. The
        /// library, by contrast, sets the SCTP channel's ordering and retransmission from these
        /// flags.
        /// </summary>
        public Task<DataChannel> AddDataChannelAsync(string label, bool ordered, bool reliable, CancellationToken cancellationToken = default)
        {
            this.ThrowIfNotInitialized();
            var channel = new DataChannel(this, label);
            lock (this.dataChannels)
            {
                this.dataChannels.Add(channel);
            }

            this.DataChannelAdded?.Invoke(channel);
            this.OpenDataChannels();
            return Task.FromResult(channel);
        }

        public bool CreateOffer()
        {
            this.ThrowIfNotInitialized();
            this.SendLocalDescription(SdpMessageType.Offer);
            return true;
        }

        public bool CreateAnswer()
        {
            this.ThrowIfNotInitialized();
            if (this.remoteDescription?.Type != SdpMessageType.Offer)
            {
                return false;
            }

            this.SendLocalDescription(SdpMessageType.Answer);
            return true;
        }

        public Task SetRemoteDescriptionAsync(SdpMessage message)
        {
            this.ThrowIfNotInitialized();
            if (PeerIdOf(message.Content) == null)
            {
                throw new ArgumentException("The session description names no peer.", nameof(message));
            }

            this.remoteDescription = message;
            return Task.CompletedTask;
        }

        /// <summary>
        /// A candidate of the peer whose answer this one holds: this one connects to the endpoint
        /// it names. The peer that answered waits for that connection instead.
        /// </summary>
        public void AddIceCandidate(IceCandidate candidate)
        {
            string remoteId = PeerIdOf(this.remoteDescription?.Content);
            if (remoteId == null)
            {
                throw new InvalidOperationException("A candidate cannot be added before the remote description.");
            }

            lock (this.sync)
            {
                if (PeerIdOf(candidate.Content) != remoteId || this.remoteDescription.Type != SdpMessageType.Answer || this.connecting || this.disposed)
                {
                    return;
                }

                this.connecting = true;
            }

            // "candidate:1 1 tcp PRIORITY ADDRESS PORT typ host ..."
            string[] words = candidate.Content.Split(' ');
            _ = this.ConnectAsync(new IPEndPoint(IPAddress.Parse(words[4]), int.Parse(words[5])));
        }

        /// <summary>
        /// Closes the connection; the connected peer sees it closed, with its channels.
        /// </summary>
        public void Dispose()
        {
            TcpClient client;
            lock (this.sync)
            {
                this.disposed = true;
                client = this.connection;
                this.connection = null;
            }

            this.listener?.Stop();
            client?.Dispose();
            foreach (DataChannel channel in this.DataChannels)
            {
                channel.Close();
            }

            this.IceStateChanged?.Invoke(IceConnectionState.Closed);
        }

        internal void RemoveDataChannel(DataChannel channel)
        {
            lock (this.dataChannels)
            {
                if (!this.dataChannels.Remove(channel))
                {
                    return;
                }
            }

            this.DataChannelRemoved?.Invoke(channel);
        }

        /// <summary>
        /// Sends a message of a channel to the connected peer; false where there is no connection.
        /// </summary>
        internal bool TrySend(DataChannel channel, DataChannel.MessageKind messageKind, byte[] message)
            => this.TrySend(messageKind == DataChannel.MessageKind.Text ? TextFrame : BinaryFrame, channel.Label, message);

        private static string PeerIdOf(string content)
        {
            // Both the description ("o=- ID ...") and a candidate ("... ufrag ID") name their peer.
            string[] words = (content ?? string.Empty).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int index = Array.FindIndex(words, w => w == "o=-" || w == "ufrag");
            return index >= 0 && index + 1 < words.Length ? words[index + 1] : null;
        }

        private static void WriteFrame(Stream stream, byte kind, string label, byte[] payload)
        {
            var frame = new MemoryStream();
            using (var writer = new BinaryWriter(frame))
            {
                writer.Write(kind);
                writer.Write(label);
                writer.Write(payload.Length);
                writer.Write(payload);
            }

            stream.Write(frame.ToArray());
        }

        private static (byte Kind, string Label, byte[] Payload) ReadFrame(BinaryReader reader)
        {
            byte kind = reader.ReadByte();
            string label = reader.ReadString();
            int length = reader.ReadInt32();
            byte[] payload = reader.ReadBytes(length);
            if (payload.Length != length)
            {
                throw new EndOfStreamException();
            }

            return (kind, label, payload);
        }

        /// <summary>
        /// Takes the first connection whose first frame names the peer whose description this one
        /// holds.
        /// </summary>
        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await this.listener.AcceptTcpClientAsync();
                }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
                {
                    return;
                }

                try
                {
                    var reader = new BinaryReader(client.GetStream());
                    var hello = ReadFrame(reader);
                    if (hello.Kind == HelloFrame && hello.Label == PeerIdOf(this.remoteDescription?.Content) && this.Connect(client, reader))
                    {
                        return;
                    }
                }
                catch (IOException)
                {
                }

                client.Dispose();
            }
        }

        private async Task ConnectAsync(IPEndPoint endPoint)
        {
            var client = new TcpClient();
            try
            {
                await client.ConnectAsync(endPoint);
                WriteFrame(client.GetStream(), HelloFrame, this.id, Array.Empty<byte>());
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException)
            {
                client.Dispose();
                this.IceStateChanged?.Invoke(IceConnectionState.Failed);
                return;
            }

            if (!this.Connect(client, new BinaryReader(client.GetStream())))
            {
                client.Dispose();
            }
        }

        private bool Connect(TcpClient client, BinaryReader reader)
        {
            lock (this.sync)
            {
                if (this.connection != null || this.disposed)
                {
                    return false;
                }

                this.connection = client;
            }

            this.listener.Stop();
            this.IceStateChanged?.Invoke(IceConnectionState.Checking);
            this.IceStateChanged?.Invoke(IceConnectionState.Connected);
            this.Connected?.Invoke();
            _ = Task.Factory.StartNew(() => this.Receive(client, reader), TaskCreationOptions.LongRunning);
            this.OpenDataChannels();
            return true;
        }

        /// <summary>
        /// Reads the connected peer's frames until the connection ends, which closes the channels.
        /// </summary>
        private void Receive(TcpClient client, BinaryReader reader)
        {
            try
            {
                while (true)
                {
                    var frame = ReadFrame(reader);
                    if (frame.Kind == OpenFrame)
                    {
                        // The other end of a channel the connected peer added.
                        var channel = new DataChannel(this, frame.Label) { IsPaired = true };
                        lock (this.dataChannels)
                        {
                            this.dataChannels.Add(channel);
                        }

                        this.DataChannelAdded?.Invoke(channel);
                        channel.Open();
                    }
                    else
                    {
                        var kind = frame.Kind == TextFrame ? DataChannel.MessageKind.Text : DataChannel.MessageKind.Binary;
                        this.DataChannels.FirstOrDefault(c => c.Label == frame.Label)?.Receive(kind, frame.Payload);
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is SocketException)
            {
            }

            lock (this.sync)
            {
                if (this.connection != client)
                {
                    return;
                }

                this.connection = null;
            }

            client.Dispose();
            foreach (DataChannel channel in this.DataChannels)
            {
                channel.Close();
            }

            this.IceStateChanged?.Invoke(IceConnectionState.Closed);
        }

        /// <summary>
        /// Names each channel not yet paired to the connected peer, which adds its other end, and
        /// opens it: what is sent on it from then on follows the naming.
        /// </summary>
        private void OpenDataChannels()
        {
            List<DataChannel> unpaired;
            lock (this.dataChannels)
            {
                if (!this.IsConnected)
                {
                    return;
                }

                unpaired = this.dataChannels.Where(c => !c.IsPaired && c.State != DataChannel.ChannelState.Closed).ToList();
                unpaired.ForEach(c => c.IsPaired = true);
            }

            foreach (DataChannel channel in unpaired.Where(c => this.TrySend(OpenFrame, c.Label, Array.Empty<byte>())))
            {
                channel.Open();
            }
        }

        private bool TrySend(byte kind, string label, byte[] payload)
        {
            lock (this.writeSync)
            {
                TcpClient client = Volatile.Read(ref this.connection);
                if (client == null)
                {
                    return false;
                }

                try
                {
                    WriteFrame(client.GetStream(), kind, label, payload);
                    return true;
                }
                catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Unlike the library, which raises its description and candidate events from its own
        /// signaling thread after gathering, this stub raises them synchronously on the caller's
        /// thread. It also offers exactly one host candidate on the listening endpoint.
        /// </summary>
        private void SendLocalDescription(SdpMessageType type)
        {
            var endPoint = (IPEndPoint)this.listener.LocalEndpoint;
            this.LocalSdpReadytoSend?.Invoke(new SdpMessage
            {
                Type = type,
                Content = $"v=0\r\no=- {this.id} 1 IN IP4 {endPoint.Address}\r\ns=-\r\nt=0 0\r\nm=application {endPoint.Port} TCP/DTLS/SCTP webrtc-datachannel\r\na=mid:0\r\n",
            });
            this.IceGatheringStateChanged?.Invoke(IceGatheringState.Gathering);
            this.IceCandidateReadytoSend?.Invoke(new IceCandidate
            {
                Content = $"candidate:1 1 tcp 2130706431 {endPoint.Address} {endPoint.Port} typ host tcptype passive ufrag {this.id}",
                SdpMlineIndex = 0,
                SdpMid = "0",
            });
            this.IceGatheringStateChanged?.Invoke(IceGatheringState.Complete);
        }

        private void ThrowIfNotInitialized()
        {
            if (this.listener == null)
            {
                throw new InvalidOperationException("The peer connection is not initialized.");
            }
        }
    }
}
