using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Webrtc.Proxy
{
    /// <summary>
    /// A TCP proxy that lets you use the TELVONEX Remote Service to use TCP traffic from one place to another.
    /// </summary>
    public interface ITcpWebrtcWebProxy
    {
        /// <summary>
        /// Start proxying TCP traffic.
        /// Examples:
        /// Connect an RDP client to <c>localhost:[port]</c> to connect to the remote device's Windows machine (if Windows and RDP is enabled on the device).
        /// Connect an SSH client to <c>localhost:[port]</c> to connect to the remote device's Linux machine (if SSH is enabled on the device).
        /// Open a web browser on <c>localhost:[port]</c> to open the device's web interface (if the web server is enabled on the device).
        /// </summary>
        /// <param name="port">The local port to listen to.</param>
        /// <param name="parameters">The start proxy parameters.</param>
        /// <param name="ct">Cancellation token for the async operation.</param>
        /// <returns>A task to track the async operation.</returns>
        Task StartProxyAsync(int port, StartProxyParameters parameters, CancellationToken ct);
    }
}
