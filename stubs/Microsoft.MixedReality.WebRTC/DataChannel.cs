// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): a data channel of a peer
// connection. It is paired with the channel of the same label on the connected peer; what one end
// sends goes over the peers' connection and reaches the other end in order, on a background thread.
using System;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Microsoft.MixedReality.WebRTC
{
    public class DataChannelNotOpenException : Exception
    {
        public DataChannelNotOpenException() : base("The data channel is not open.")
        {
        }
    }

    public class DataChannel
    {
        private readonly object sync = new object();
        private Task delivery = Task.CompletedTask;

        internal DataChannel(PeerConnection peerConnection, string label)
        {
            this.PeerConnection = peerConnection;
            this.Label = label;
        }

        public enum ChannelState
        {
            Connecting,
            Open,
            Closed
        }

        public enum MessageKind
        {
            Text,
            Binary
        }

        public event Action StateChanged;

        public event Action<MessageKind, byte[]> MessageReceivedEx;

        /// <summary>
        /// Never raised: a message is written to the peers' connection as it is sent.
        /// </summary>
        public event Action<ulong, ulong, ulong> BufferingChanged;

        public PeerConnection PeerConnection { get; }

        public string Label { get; }

        public ChannelState State { get; private set; } = ChannelState.Connecting;

        /// <summary>
        /// Set under the peer connection's channel lock once the channel is named to the connected
        /// peer, or was named by it.
        /// </summary>
        internal bool IsPaired { get; set; }

        public void SendMessage(byte[] message)
        {
            this.Send(MessageKind.Binary, (byte[])message.Clone());
        }

        public void SendMessageEx(MessageKind messageKind, IntPtr data, ulong size)
        {
            var message = new byte[size];
            Marshal.Copy(data, message, 0, (int)size);
            this.Send(messageKind, message);
        }

        internal void Open()
        {
            lock (this.sync)
            {
                this.State = ChannelState.Open;
            }

            this.StateChanged?.Invoke();
        }

        /// <summary>
        /// Closes this end; messages already received are delivered first.
        /// </summary>
        internal void Close()
        {
            lock (this.sync)
            {
                if (this.State == ChannelState.Closed)
                {
                    return;
                }

                this.State = ChannelState.Closed;
                this.delivery = this.delivery.ContinueWith(_ => this.StateChanged?.Invoke(), TaskScheduler.Default);
            }

            this.PeerConnection.RemoveDataChannel(this);
        }

        private void Send(MessageKind messageKind, byte[] message)
        {
            if (this.State != ChannelState.Open || !this.PeerConnection.TrySend(this, messageKind, message))
            {
                throw new DataChannelNotOpenException();
            }
        }

        internal void Receive(MessageKind messageKind, byte[] message)
        {
            lock (this.sync)
            {
                this.delivery = this.delivery.ContinueWith(_ => this.MessageReceivedEx?.Invoke(messageKind, message), TaskScheduler.Default);
            }
        }
    }
}
