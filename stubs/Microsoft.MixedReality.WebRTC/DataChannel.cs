// Stand-in for Microsoft.MixedReality.WebRTC (not served on NuGet): a data channel of an
// in-process peer connection. It is paired with the channel of the same label on the connected
// peer; what one end sends reaches the other end in order, on a background thread.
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
        private DataChannel otherEnd;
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
        /// Never raised: the in-process link does not buffer.
        /// </summary>
        public event Action<ulong, ulong, ulong> BufferingChanged;

        public PeerConnection PeerConnection { get; }

        public string Label { get; }

        public ChannelState State { get; private set; } = ChannelState.Connecting;

        /// <summary>
        /// Set under the peers' link lock once the channel is given an other end.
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

        internal void Open(DataChannel channel)
        {
            lock (this.sync)
            {
                this.otherEnd = channel;
                this.State = ChannelState.Open;
            }

            this.StateChanged?.Invoke();
        }

        /// <summary>
        /// Closes both ends; messages already sent are delivered first.
        /// </summary>
        internal void Close()
        {
            DataChannel channel;
            lock (this.sync)
            {
                if (this.State == ChannelState.Closed)
                {
                    return;
                }

                this.State = ChannelState.Closed;
                channel = this.otherEnd;
                this.otherEnd = null;
                this.delivery = this.delivery.ContinueWith(_ => this.StateChanged?.Invoke(), TaskScheduler.Default);
            }

            this.PeerConnection.RemoveDataChannel(this);
            channel?.Close();
        }

        private void Send(MessageKind messageKind, byte[] message)
        {
            DataChannel channel;
            lock (this.sync)
            {
                if (this.State != ChannelState.Open)
                {
                    throw new DataChannelNotOpenException();
                }

                channel = this.otherEnd;
            }

            channel.Receive(messageKind, message);
        }

        private void Receive(MessageKind messageKind, byte[] message)
        {
            lock (this.sync)
            {
                this.delivery = this.delivery.ContinueWith(_ => this.MessageReceivedEx?.Invoke(messageKind, message), TaskScheduler.Default);
            }
        }
    }
}
