using Telvonex.MediaStreaming.DataStreaming;
using System.Net.Sockets;

namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Creates a <seealso cref="IExtendedDataChannel"/> from a supplied <seealso cref="Socket"/>. 
    /// </summary>
    public interface ITcpDataChannelProvider
    {
        /// <summary>
        /// Wraps a connected socket as a data channel.
        /// </summary>
        IExtendedDataChannel GetTcpDataChannel(Socket socket);
    }
}
