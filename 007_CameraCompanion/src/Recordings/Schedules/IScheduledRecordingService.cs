using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Common;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.Schedules
{
    /// <summary>
    /// Provides methods for working with scheduled recordings.
    /// </summary>
    public interface IScheduledRecordingService
    {
        /// <summary>
        /// Parses a <see cref="IImmutableList{T}"/> of <see ref="ActionRule"/>s to <see ref="ScheduledRecordConfiguration"/>s.
        /// </summary>
        /// <param name="deviceSerialNumber"><see cref="SerialNumber"/> of device recordings are on.</param>
        /// <param name="actionRules"><see cref="IImmutableList{T}"/> of <see ref="ActionRule"/>s to parse.</param>
        /// <param name="videoSourceIndex">Index of the video source to get <see cref="ScheduledRecordConfiguration"/>s for.</param>
        IImmutableList<ScheduledRecordConfiguration> ParseToRecordConfigurations(
            SerialNumber deviceSerialNumber,
            IImmutableList<Telvonex.Vapix.ActionRules.ActionRule> actionRules,
            uint videoSourceIndex);

        /// <summary>
        /// Converts the scheduled record configurations in the list into
        /// action rules and adds them to the device.
        /// </summary>
        /// <param name="onDevice">The device on which the recording configuration should be applied.</param>
        /// <param name="camera">The camera for which the configuration should be applied.</param>
        /// <param name="scheduledRecordConfiguration">Settings for what configuration should be used for scheduled recordings.</param>
        /// <param name="isStorageUpdated">Is storage configuration updated.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns><see cref="Task"/>.</returns>
        Task SetRecordConfigurationAsync(Device onDevice, Camera camera, ScheduledRecordConfiguration scheduledRecordConfiguration, bool isStorageUpdated, CancellationToken ct);
    }
}
