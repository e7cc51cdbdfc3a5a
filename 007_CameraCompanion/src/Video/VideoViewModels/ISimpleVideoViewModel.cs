/*
 * One video view: streaming status, a stream controller and the surface size, with cancellable
 * calls to open a stream from a ConnectionPoint and to close it.
 */
using Telvonex.MediaEngine.Streaming;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Video.Streaming;
using Telvonex.UI.Mvvm;
using System.Windows;

namespace CameraCompanion.Video.VideoViewModels
{
    public interface ISimpleVideoViewModel : IViewModelBase, INotifyPropertyChanged
    {
        IStreamingStatusViewModel StreamingStatusViewModel { get; }
        IStreamController StreamController { get; }
        Size VideoSurfaceSize { get; }
        /// <summary>
        /// VideoFeatures is a flags value, so several features can be requested together.
        /// </summary>
        Task OpenStreamAsync(Camera camera, ConnectionPoint connectionPoint, VideoFeatures requestedVideoFeatures, CancellationToken ct);
        Task CloseStreamAsync(CancellationToken ct);
    }
}
