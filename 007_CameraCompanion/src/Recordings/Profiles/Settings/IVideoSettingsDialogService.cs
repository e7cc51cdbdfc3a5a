using System.Threading;
using System.Threading.Tasks;
using Common;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Recordings.Profiles.Settings
{
    /// <summary>
    /// Builds the dialog parameters for a camera and writes the dialog's edited high and low stream
    /// profiles back to the settings store and the device.
    /// </summary>
    internal interface IVideoSettingsDialogService
    {
        /// <summary>
        /// Gets the parameters to use when creating a <see cref="VideoSettingsDialogViewModel"/>.
        /// </summary>
        /// <param name="camera">The device to make a <see cref="DeviceStorageData"/> object for.</param>
        /// <param name="ct">Cancellation Token.</param>
        Task<VideoSettingsDialogParameters> GetVideoSettingsDialogParametersAsync(Camera camera, CancellationToken ct);

        /// <summary>
        /// Applies any changes made in the <see cref="VideoSettingsDialog"/> to the settings store
        /// and to the device.
        /// </summary>
        /// <param name="camera">The camera.</param>
        /// <param name="onDeviceSerial">The serial number for the device the camera is currently on.</param>
        /// <param name="newHighProfile">The new high profile to apply.</param>
        /// <param name="newLowProfile">The new low profile to apply.</param>
        Task ApplyDialogChangesAsync(Camera camera, SerialNumber onDeviceSerial, StreamProfile newHighProfile,
            StreamProfile newLowProfile);
    }
}
