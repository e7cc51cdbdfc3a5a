using CameraCompanion.Media.StreamingSessions;
using Telvonex.MediaStreaming.DataStreaming;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Media.Streaming
{
    /// <summary>
    /// Contains methods for starting/attaching a playback filter thread with datachannels.
    /// </summary>
    public interface IPlaybackFilterThreadService
    {    
        /// <summary>
        /// startOffset is nullable, so a playback can run without a start position.
        /// </summary>
        Task RunAsync(PlaybackConnectionPoint playbackConnectionPoint, TimeSpan? startOffset, IExtendedDataChannel dataChannel, CancellationToken ct);
    }
}
