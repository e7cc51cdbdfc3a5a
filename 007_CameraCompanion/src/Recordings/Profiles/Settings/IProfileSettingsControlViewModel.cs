using Telvonex.UI.Mvvm;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.Profiles.Settings.Private.FrameRate;
using System.ComponentModel;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    /// <summary>
    /// Editor for high and low resolution and frame rate.
    /// </summary>
    internal interface IProfileSettingsControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// List of view models of available high resolutions.
        /// </summary>
        SelectableCollection<IResolutionViewModel> HighResolutions { get; }

        /// <summary>
        /// List of view models of available low resolutions.
        /// </summary>
        SelectableCollection<IResolutionViewModel> LowResolutions { get; }

        /// <summary>
        /// View model for high frame-rates.
        /// </summary>
        IFrameRateViewModel HighFrameRateViewModel { get; }

        /// <summary>
        /// View model for low frame-rates.
        /// </summary>
        IFrameRateViewModel LowFrameRateViewModel { get; }

        /// <summary>
        /// View model representing the currently selected high resolution.
        /// </summary>
        IResolutionViewModel SelectedHighResolution { get; }

        /// <summary>
        /// View model representing the currently selected low resolution.
        /// </summary>
        IResolutionViewModel SelectedLowResolution { get; }

        /// <summary>
        /// Get a stream-profile with the high resolution and frame-rate inside.
        /// </summary>
        /// <returns>A stream-profile.</returns>
        StreamProfile GetNewHighStreamProfile();

        /// <summary>
        /// Get a stream-profile with the low resolution and frame-rate inside.
        /// </summary>
        /// <returns>A stream-profile.</returns>
        StreamProfile GetNewLowStreamProfile();
    }
}
