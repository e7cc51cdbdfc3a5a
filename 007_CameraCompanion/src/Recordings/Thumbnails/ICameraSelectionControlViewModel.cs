using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace CameraCompanion.Recordings.Thumbnails
{
    /// <summary>
    /// Viewmodel to camera selection part of <see cref="ThumbnailsControl"/>.
    /// </summary>
    internal interface ICameraSelectionControlViewModel
    {
        /// <summary>
        /// Name of currently selected camera in <see cref="ThumbnailsControl"/>.
        /// </summary>
        string SelectedCameraName { get; }

        /// <summary>
        /// Observable collection of cameras in ThumbnailsControl.
        /// </summary>
        ConcurrentObservableCollection<IItemPlaybackControlViewModel> Cameras { get; }

        /// <summary>
        /// The currently selected camera.
        /// </summary>
        IItemPlaybackControlViewModel SelectedCamera { get; set; }

        /// <summary>
        /// Returns camera collection that is sorted.
        /// </summary>
        ICollectionView SortedCameraCollectionView { get; }
    }
}
