// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): a peer connection between two
// peers of one process. A session description names the peer that made it; once each peer holds
// the other's description and one of them adds a candidate of the other, the two connect and each
// data channel is paired with a channel of the same label on the other peer.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public class PeerConnection : IDisposable
    {
        private static readonly ConcurrentDictionary<string, PeerConnection> Peers = new ConcurrentDictionary<string, PeerConnection>();
        private static readonly object LinkSync = new object();

        private readonly string id = Guid.NewGuid().ToString("N");
        private readonly List<DataChannel> dataChannels = new List<DataChannel>();
        private bool initialized;
        private SdpMessage remoteDescription;
        private PeerConnection remotePeer;

        public event Action Connected;

        public event Action<IceConnectionState> IceStateChanged;

        public event Action<IceGatheringState> IceGatheringStateChanged;

        public event Action<IceCandidate> IceCandidateReadytoSend;

        public event Action<SdpMessage> LocalSdpReadytoSend;

        public event Action<DataChannel> DataChannelAdded;

        public event Action<DataChannel> DataChannelRemoved;

        public bool IsConnected => Volatile.Read(ref this.remotePeer) != null;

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

        public Task InitializeAsync(PeerConnectionConfiguration config = null, CancellationToken token = default)
        {
            token.ThrowIfCancellationRequested();
            this.initialized = true;
            Peers[this.id] = this;
            return Task.CompletedTask;
        }

        public Task<DataChannel> AddDataChannelAsync(string label, bool ordered, bool reliable, CancellationToken cancellationToken = default)
        {
            this.ThrowIfNotInitialized();
            var channel = new DataChannel(this, label);
            lock (this.dataChannels)
            {
                this.dataChannels.Add(channel);
            }

            this.DataChannelAdded?.Invoke(channel);
            PeerConnection peer = Volatile.Read(ref this.remotePeer);
            if (peer != null)
            {
                PairDataChannels(this, peer);
            }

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
        /// A candidate of the peer whose description this one holds connects the two, if that peer
        /// holds this one's description too.
        /// </summary>
        public void AddIceCandidate(IceCandidate candidate)
        {
            string remoteId = PeerIdOf(this.remoteDescription?.Content);
            if (remoteId == null)
            {
                throw new InvalidOperationException("A candidate cannot be added before the remote description.");
            }

            if (PeerIdOf(candidate.Content) != remoteId || !Peers.TryGetValue(remoteId, out PeerConnection peer))
            {
                return;
            }

            lock (LinkSync)
            {
                if (this.remotePeer != null || PeerIdOf(peer.remoteDescription?.Content) != this.id)
                {
                    return;
                }

                this.remotePeer = peer;
                peer.remotePeer = this;
            }

            foreach (PeerConnection connected in new[] { this, peer })
            {
                connected.IceStateChanged?.Invoke(IceConnectionState.Checking);
                connected.IceStateChanged?.Invoke(IceConnectionState.Connected);
                connected.Connected?.Invoke();
            }

            PairDataChannels(this, peer);
            PairDataChannels(peer, this);
        }

        /// <summary>
        /// Closes the channels on both ends; the connected peer sees the connection closed.
        /// </summary>
        public void Dispose()
        {
            Peers.TryRemove(this.id, out _);
            PeerConnection peer;
            lock (LinkSync)
            {
                peer = this.remotePeer;
                this.remotePeer = null;
                if (peer != null)
                {
                    peer.remotePeer = null;
                }
            }

            foreach (DataChannel channel in this.DataChannels)
            {
                channel.Close();
            }

            peer?.IceStateChanged?.Invoke(IceConnectionState.Closed);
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

        private static string PeerIdOf(string content)
        {
            // Both the description ("o=- ID ...") and a candidate ("... ufrag ID") name their peer.
            string[] words = (content ?? string.Empty).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            int index = Array.FindIndex(words, w => w == "o=-" || w == "ufrag");
            return index >= 0 && index + 1 < words.Length ? words[index + 1] : null;
        }

        private static void PairDataChannels(PeerConnection from, PeerConnection to)
        {
            List<DataChannel> unpaired;
            lock (LinkSync)
            {
                unpaired = from.DataChannels.Where(c => !c.IsPaired && c.State != DataChannel.ChannelState.Closed).ToList();
                unpaired.ForEach(c => c.IsPaired = true);
            }

            foreach (DataChannel channel in unpaired)
            {
                var otherEnd = new DataChannel(to, channel.Label) { IsPaired = true };
                lock (to.dataChannels)
                {
                    to.dataChannels.Add(otherEnd);
                }

                to.DataChannelAdded?.Invoke(otherEnd);
                otherEnd.Open(channel);
                channel.Open(otherEnd);
            }
        }

        private void SendLocalDescription(SdpMessageType type)
        {
            this.LocalSdpReadytoSend?.Invoke(new SdpMessage
            {
                Type = type,
                Content = $"v=0\r\no=- {this.id} 1 IN IP4 127.0.0.1\r\ns=-\r\nt=0 0\r\nm=application 9 UDP/DTLS/SCTP webrtc-datachannel\r\na=mid:0\r\n",
            });
            this.IceGatheringStateChanged?.Invoke(IceGatheringState.Gathering);
            this.IceCandidateReadytoSend?.Invoke(new IceCandidate
            {
                Content = $"candidate:1 1 udp 2130706431 127.0.0.1 9 typ host ufrag {this.id}",
                SdpMlineIndex = 0,
                SdpMid = "0",
            });
            this.IceGatheringStateChanged?.Invoke(IceGatheringState.Complete);
        }

        private void ThrowIfNotInitialized()
        {
            if (!this.initialized)
            {
                throw new InvalidOperationException("The peer connection is not initialized.");
            }
        }
    }
}
