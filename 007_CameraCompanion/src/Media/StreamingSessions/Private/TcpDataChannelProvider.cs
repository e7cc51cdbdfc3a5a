namespace CameraCompanion.Media.StreamingSessions.Private {
    using System;
    using System.Net.Sockets;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.DataStreaming;

    internal class TcpDataChannelProvider: ITcpDataChannelProvider {
        // Pause while receiving data is intentional (camera might be paused), so we need to use a very long timeout.
        private static readonly TimeSpan Timeout = TimeSpan.FromMinutes(1);

        public IExtendedDataChannel GetTcpDataChannel(Socket socket) {
            Parameter.RequiresNotNull(socket);

            NetworkStream connectionStream = null;
            try {
                // Passing true gives the stream ownership of the socket, so disposing the channel
                // closes the connection. The timeout covers reads only, not writes.
                connectionStream = new NetworkStream(socket, true) { ReadTimeout = (int)Timeout.TotalMilliseconds };
                var dataChannel = new TcpDataChannel(connectionStream);
                // Nulling the local hands ownership to the channel so the finally does not dispose
                // it; it is disposed only if construction threw.
                connectionStream = null;
                return dataChannel;
            } finally {
                connectionStream?.Dispose();
            }
        }
    }
}
