using Telvonex.UI.Mvvm;
using CameraCompanion.Recordings.Profiles.Settings;
using System.ComponentModel;

namespace CameraCompanion.Recordings.Profiles.Private
{
    /// <summary>
    /// Shows the chosen stream profile and opens the video settings dialog.
    /// </summary>
    internal interface IProfileSelectionControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the video settings view model.
        /// </summary>
        IVideoSettingsDialogViewModel VideoSettingsDialogViewModel { get; }

        /// <summary>
        /// Command to open the <see cref="IVideoSettingsDialogViewModel"/>.
        /// </summary>
        RelayCommandAsync OpenVideoQualitySettingsDialogCommand { get; }

        /// <summary>
        /// Gets an object with information about the selected stream-profile.
        /// </summary>
        StreamProfileInfo SelectedStreamProfile { get; }

        /// <summary>
        /// Gets a string of the current resolution.
        /// </summary>
        string Resolution { get; }

        /// <summary>
        /// Gets a string of the current frame rate.
        /// </summary>
        string FrameRate { get; }

        /// <summary>
        /// Gets an object with information about the high stream-profile.
        /// </summary>
        StreamProfileInfo HighStreamProfile { get; }

        /// <summary>
        /// Gets an object with information about the low stream-profile.
        /// </summary>
        StreamProfileInfo LowStreamProfile { get; }

        /// <summary>
        /// True if the dialog has been shown even once.
        /// </summary>
        bool HasProfileSelectionBeenOpened { get; }
    }
}
