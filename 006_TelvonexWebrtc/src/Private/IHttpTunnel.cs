/*
 * Describes a labelled tunnel for raw bytes: incoming data is offered as a Dataflow source of byte
 * arrays, outgoing data goes through Write, and opening yields a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace Telvonex.Webrtc.Private
{
    internal interface IHttpTunnel : IDisposable
    {
        string Label { get; }
        ISourceBlock<byte[]> DataAvailable { get; }

        Task<CancellationToken> OpenAsync(CancellationToken ct);
        Task CloseAsync(CancellationToken ct);
        void Write(byte[] data);
    }
}
