/*
 * Exposes the current ISimpleVideoViewModel streamer; opening a stream is cancellable, while
 * CloseStreamsAsync, plural, takes no cancellation token.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Video.Streaming;

namespace CameraCompanion.Video.VideoViewModels
{
    public interface ISmoothVideoViewModel : INotifyPropertyChanged
    {
        ISimpleVideoViewModel CurrentStreamer { get; }
        Task OpenStreamAsync(Camera camera, ConnectionPoint connectionPoint,
            VideoFeatures requestedVideoFeatures,  CancellationToken ct);
        Task CloseStreamsAsync();
    }
}
