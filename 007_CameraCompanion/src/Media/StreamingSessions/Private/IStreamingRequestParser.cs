using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.Protocols.Http;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.StreamingSessions.Private
{
    /// <summary>
    /// Creates an <see cref="StreamingRequest"/> from an <see cref="HttpRequest"/> instance.
    /// </summary>
    internal interface IStreamingRequestParser
    {
        /// <summary>
        /// Reads the request from the data channel before it parses it.
        /// </summary>
        Task<StreamingRequest> ParseAsync(ReadDataAsync readDataAsync, CancellationToken ct);
        /// <summary>
        /// Synchronous version for a request that has already been read.
        /// </summary>
        StreamingRequest Parse(HttpRequest httpRequest);
    }
}
