using Telvonex.UI.Mvvm;
using Common;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    /// <summary>
    /// Dialog view model that exposes the edited profiles through methods, so the caller reads both
    /// new stream profiles when the dialog closes and passes them on to apply.
    /// </summary>
    internal interface IVideoSettingsDialogViewModel :
        IExtendedDialogViewModelBase
    {
        /// <summary>
        /// Toolip.
        /// </summary>
        string ShowHideSettingsTooltip { get; }

        /// <summary>
        /// Gets the serial number.
        /// </summary>
        SerialNumber SerialNumber { get; }

        /// <summary>
        /// Gets the new high stream profile.
        /// </summary>
        StreamProfile GetNewHighStreamProfile();

        /// <summary>
        /// Gets the new low stream profile.
        /// </summary>
        StreamProfile GetNewLowStreamProfile();
    }
}
