/*
 * Writes serialised playback data to a client data channel and turns channel failures into media
 * exceptions. When the socket under the channel is aborted, reset or timed out, the writer marks
 * the channel closed, interrupts the filter thread and drops all later data instead of throwing.
 * Other socket errors, other streaming failures and cancellation are rethrown as MediaException.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.DataStreaming;

namespace CameraCompanion.Media.Streaming.Private
{
    internal sealed class TargetWriter
    {
        private readonly ILog log = Log.Create();
        private bool isChannelClosed;

        public void Write(IExtendedDataChannel dataChannel, Func<IFilterThread> filterThread, byte[] data, int offset, int count, CancellationToken ct)
        {
            // Once set, the flag is never cleared, so one instance serves a single connection.
            if (isChannelClosed)
            {
                log.Trace("Ignoring data because the data channel is closed.");
                return;
            }

            WriteToTarget(dataChannel, filterThread, data, offset, count, ct);
        }

        private void WriteToTarget(IExtendedDataChannel dataChannel, Func<IFilterThread> filterThread, byte[] data, int offset, int count, CancellationToken ct)
        {
            log.Trace($"before write to output {count} bytes");

            try
            {
                dataChannel.Write(data, offset, count, ct);
            }
            catch (OperationCanceledException e)
            {
                log.Info("DataChannel has been canceled.");
                throw new MediaException(e, "The underlying channel was canceled.");
            }
            catch (DataStreamingException e) when (e.InnerException is IOException { InnerException: SocketException socketException })
            {
                switch (socketException.SocketErrorCode)
                {
                    case SocketError.ConnectionAborted:
                    case SocketError.ConnectionReset:
                    case SocketError.TimedOut:
                        log.Info($"Connection closed: {socketException.SocketErrorCode}");
                        isChannelClosed = true;
                        // The delegate may return null; the flag alone then stops further writes.
                        filterThread()?.Interrupt();
                        break;

                    default:
                        throw new MediaException(e, "Client connection lost. Socket error: {0}", socketException.SocketErrorCode);
                }
            }
            catch (DataStreamingException e)
            {
                throw new MediaException("Client connection lost.", e);
            }

            log.Trace("after write to output");
        }
    }
}
