using CameraCompanion.Media.StreamingSessions;
using Telvonex.MediaStreaming.DataStreaming;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Contains methods for starting and attaching audio and datachannels to live view filter threads.
    /// </summary>
    public interface ILiveViewFilterThreadService
    {
        /// <summary>
        /// Runs a live view filter thread on the given data channel until the task ends or ct is
        /// cancelled.
        /// </summary>
        Task RunAsync(LiveConnectionPoint liveConnectionPoint, IExtendedDataChannel dataChannel, CancellationToken ct);
    }
}
