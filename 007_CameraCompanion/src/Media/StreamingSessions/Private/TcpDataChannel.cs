/*
 * Wraps a NetworkStream as a data channel. The enumerable-based ReadAsync and WriteAsync adapt the
 * stream through delegate helpers on each call. The synchronous Write writes directly and supports
 * cancellation by closing the stream, while the buffer-based reads throw NotSupportedException.
 * The channel owns the stream and disposes it once.
 */
namespace CameraCompanion.Media.StreamingSessions.Private {
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.DataStreaming;
    using StreamEx = Telvonex.MediaStreaming.DataStreaming.StreamEx;

    internal class TcpDataChannel: IExtendedDataChannel {
        /// <summary>
        /// Owned by this channel; the provider creates it owning its socket, so disposing the
        /// channel also closes the socket.
        /// </summary>
        private readonly NetworkStream connectionStream;

        private readonly ILog log = Log.Create();
        private bool isDisposed;

        public TcpDataChannel(NetworkStream connectionStream) {
            Parameter.RequiresNotNull(connectionStream);

            this.connectionStream = connectionStream;
            this.log.Trace("Constructing");
        }

        public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct) {
            this.ThrowIfDisposed();

            // A new delegate is built around the same stream on every call.
            var readData = StreamEx.ToReadDataAsync(this.connectionStream);

            return await readData(numberBytes, ct);
        }

        public async Task WriteAsync(IEnumerable<byte> data, CancellationToken ct) {
            Parameter.RequiresNotNull(data);

            this.ThrowIfDisposed();

            var writeData = StreamEx.ToWriteDataAsync(this.connectionStream);

            await writeData(data, ct);
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Buffer-based reads throw NotSupportedException, so callers must use the enumerable-based
        /// ReadAsync.
        /// </summary>
        public Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default(CancellationToken)) {
            throw new NotSupportedException();
        }

        public int Read(byte[] buffer, int offset, int count, CancellationToken ct) {
            throw new NotSupportedException();
        }

        public void Write(byte[] buffer, int offset, int count, CancellationToken ct) {
            this.ThrowIfDisposed();
            ct.ThrowIfCancellationRequested();

            // A cancellation during a blocking write closes the stream, which makes Write fail;
            // disposing the registration afterwards stops a later cancellation from closing a
            // stream whose write has already returned.
            using (var registration = ct.Register(this.connectionStream.Close)) {
                try {
                    this.connectionStream.Write(buffer, offset, count);
                } catch (IOException e) {
                    // An IOException caused by that close is reported as cancellation; any other
                    // is wrapped in DataStreamingException.
                    if (ct.IsCancellationRequested) {
                        throw new OperationCanceledException();
                    }
                    throw new DataStreamingException("Could not write data to TCP channel.", e);
                } catch (ObjectDisposedException) {
                    throw new OperationCanceledException();
                } catch (InvalidOperationException) {
                    // This thread might throw an InvalidOperationException if the cancellation is requested, but the
                    // connection manages to find the underlying socket. To prevent this exception from propagating to
                    // the error handler of the application, we turn it into an OperationCanceledException.
                    throw new OperationCanceledException();
                }
            }
        }


        /// <summary>
        /// Repeated calls return early, so the stream is disposed at most once.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (this.isDisposed) {
                return;
            }

            if (disposing) {
                this.log.Trace("Disposing");
                this.DisposeManagedResources();
            }

            this.isDisposed = true;
        }

        private void DisposeManagedResources() {
            this.connectionStream.Dispose();
        }

        private void ThrowIfDisposed() {
            if (this.isDisposed) {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
    }
}
