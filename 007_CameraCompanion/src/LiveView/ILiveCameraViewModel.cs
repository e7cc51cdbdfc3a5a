using System;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Thumbnails;

namespace CameraCompanion.LiveView
{
    /// <summary>
    /// The view model for one camera in the live view thumbnail list.
    /// </summary>
    interface ILiveCameraViewModel : IViewModelBase, ISortableCamera, IDisposable
    {
        /// <summary>
        /// Gets the camera associated with <see cref="LiveCameraViewModel"/>.
        /// </summary>
        Camera Camera { get; }

        /// <summary>
        /// Gets the camera name displayed in the thumbnail list.
        /// </summary>
        string CameraName { get; }

        /// <summary>
        /// Gets the thumbnailVideoCamera control's view model.
        /// </summary>
        IThumbnailVideoControlViewModel Video { get; }

        /// <summary>
        /// Starts streaming
        /// </summary>
        void StartStreaming();

        /// <summary>
        /// Stops streaming
        /// </summary>
        void StopStreaming();
    }
}
