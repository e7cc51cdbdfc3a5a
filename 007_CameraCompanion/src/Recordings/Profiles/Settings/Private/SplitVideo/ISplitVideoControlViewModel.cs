using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamingSessions;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    /// <summary>
    /// This view model represents an ICollection of player window it's possible to change between stream profiles for.
    /// </summary>
    internal interface ISplitVideoControlViewModel : IViewModelBase
    {
        /// <summary>
        /// The video view model for high stream profile.
        /// </summary>
        IProfileVideoControlViewModel HighProfileCameraViewModel { get; }

        /// <summary>
        /// The video view model for low stream profile.
        /// </summary>
        IProfileVideoControlViewModel LowProfileCameraViewModel { get; }

        /// <summary>
        /// Get the high stream <see cref="VideoId"/>.
        /// </summary>
        /// <returns><see cref="VideoId"/>.</returns>
        VideoId GetHighVideoId();

        /// <summary>
        /// Get the low stream <see cref="VideoId"/>.
        /// </summary>
        /// <returns><see cref="VideoId"/>.</returns>
        VideoId GetLowVideoId();
    }
}
