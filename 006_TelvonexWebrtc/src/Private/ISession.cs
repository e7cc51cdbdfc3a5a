/*
 * Describes a session that is initialized asynchronously, reports a disconnected Target through an
 * observable, publishes signaling requests ready to send, and creates HTTP tunnels.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Webrtc.Private.Messages.Signaling;

namespace Telvonex.Webrtc.Private
{
    internal interface ISession : IAsyncDisposable
    {
        IObservable<Target> Disconnected { get; }
        IObservable<ISignalingRequestMessage> SignallingMessageReadyToSend { get; }

        Task InitializeAsync(CancellationToken ct);

        Task<IHttpTunnel> CreateHttpTunnelAsync(CancellationToken ct);
    }
}
