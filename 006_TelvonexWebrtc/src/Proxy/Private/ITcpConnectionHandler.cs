/*
 * Describes handling one accepted TCP client, given the proxy parameters, a signaling service and
 * a cancellation token.
 */
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Webrtc.Private;

namespace Telvonex.Webrtc.Proxy.Private
{
    internal interface ITcpConnectionHandler
    {
        Task HandleConnectionAsync(TcpClient tcpClient, StartProxyParameters parameters, IWebrtcSignalingService webrtcSignalingService, CancellationToken ct);
    }
}
