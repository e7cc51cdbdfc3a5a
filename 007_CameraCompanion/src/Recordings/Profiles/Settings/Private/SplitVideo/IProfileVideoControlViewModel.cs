using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamingSessions;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Media.Video;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.SplitVideo
{
    /// <summary>
    /// Represents a camera player where it's possible to change between stream profiles.
    /// </summary>
    internal interface IProfileVideoControlViewModel : IVideoControlViewModel
    {
        /// <summary>
        /// The <see cref="VideoId"/>.
        /// </summary>
        VideoId VideoId { get; }

        /// <summary>
        /// The adapter identifier.
        /// </summary>
        uint AdapterId { get; }

        /// <summary>
        /// Change stream resultion and frame rate.
        /// </summary>
        /// <param name="newResolution"><see cref="Resolution"/> to change to.</param>
        /// <param name="newFrameRate">Frame rate to change to.</param>
        /// <returns><see cref="Task"/>.</returns>
        Task ChangeProfileAsync(Resolution newResolution, int newFrameRate);
    }
}
