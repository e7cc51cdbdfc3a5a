/*
 * Declares a single asynchronous stream start that a CancellationToken can cancel.
 */
namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IVideoStream
    {
        Task StartStreamingAsync(CancellationToken ct);
    }
}
