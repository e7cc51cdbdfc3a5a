/*
 * Describes a service that connects to a target peer through a signaling server URL and token and
 * returns an HTTP tunnel.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Webrtc.Private
{

    internal interface IWebrtcSignalingService : IAsyncDisposable
    {
        Task<IHttpTunnel> ConnectToPeerAsync(Target target, string signalServerUrl, string token, CancellationToken ct);
    }
}
