using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Recordings.Profiles.Settings.Private.Bitrate
{
    /// <summary>
    /// Exposes a per-day storage estimate in kilobytes, read-only, for display next to the bitrate
    /// settings.
    /// </summary>
    internal interface IStorageEstimateViewModel : IViewModelBase
    {
        /// <summary>
        /// Gets the estimated storage, per day, in kB.
        /// </summary>
        double EstimatedStoragePerDayInKilobytes { get; }
    }
}
