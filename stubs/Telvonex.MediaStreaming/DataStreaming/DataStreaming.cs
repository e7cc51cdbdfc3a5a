// Stand-in for the maker's media streaming library (Telvonex.MediaStreaming.DataStreaming): data channels and reading and writing a stream through delegates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.Protocols.Http;

namespace Telvonex.MediaStreaming.DataStreaming
{
    public interface IExtendedDataChannel : IDataChannel, IDisposable
    {
        Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct = default(CancellationToken));

        int Read(byte[] buffer, int offset, int count, CancellationToken ct);

        void Write(byte[] buffer, int offset, int count, CancellationToken ct);
    }

    public class DataStreamingException : Exception
    {
        public DataStreamingException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    public static class StreamEx
    {
        /// <summary>Reads exactly the number of bytes asked for; the end of the stream before that is an error.</summary>
        public static ReadDataAsync ToReadDataAsync(Stream stream)
        {
            return async (count, ct) =>
            {
                var buffer = new byte[count];
                var read = 0;
                try
                {
                    while (read < count)
                    {
                        var n = await stream.ReadAsync(buffer, read, count - read, ct).ConfigureAwait(false);
                        if (n == 0)
                        {
                            throw new DataStreamingException("End of source stream reached.");
                        }

                        read += n;
                    }
                }
                catch (IOException e)
                {
                    throw new DataStreamingException("Could not read from the stream.", e);
                }

                return buffer;
            };
        }

        public static WriteDataAsync ToWriteDataAsync(Stream stream)
        {
            return async (data, ct) =>
            {
                var bytes = data as byte[] ?? data.ToArray();
                try
                {
                    await stream.WriteAsync(bytes, 0, bytes.Length, ct).ConfigureAwait(false);
                }
                catch (IOException e)
                {
                    throw new DataStreamingException("Could not write to the stream.", e);
                }
            };
        }
    }
}
