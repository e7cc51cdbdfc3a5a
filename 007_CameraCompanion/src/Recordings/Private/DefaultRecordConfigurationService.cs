using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Api;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Schedules;

namespace CameraCompanion.Recordings.Private
{
    /// <summary>
    /// Writes one unscheduled record rule for the camera on onDevice: the camera's default stream
    /// profile of the given quality, recorded to storageId. A motion rule triggers on video motion
    /// detection. On a recorder that offers recording groups, the rule records into the camera's
    /// group for that quality and mode instead.
    /// </summary>
    internal class DefaultRecordConfigurationService : IDefaultRecordConfigurationService
    {
        private readonly IScheduledRecordingService scheduledRecordingService;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IApiService apiService;

        public DefaultRecordConfigurationService(
            IScheduledRecordingService scheduledRecordingService,
            IDefaultStreamProfileService defaultStreamProfileService,
            IApiService apiService)
        {
            this.scheduledRecordingService = scheduledRecordingService;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.apiService = apiService;
        }

        public async Task SetConfigurationAsync(Device onDevice, Camera camera, string storageId, bool enableRecording, StreamProfileQuality quality, RecordingMode recordingMode, CancellationToken ct)
        {
            Parameter.RequiresNotNull(onDevice);
            Parameter.RequiresNotNull(camera);

            RecordingGroupId? recordingGroupId = null;
            if (onDevice.SerialNumber != camera.SerialNumber && await this.apiService.IsApiAvailableAsync(onDevice, "recording-group", ct))
            {
                recordingGroupId = RecordingGroupId.Create(camera, quality, recordingMode);
            }

            var recordingType = recordingMode switch
            {
                RecordingMode.Continuous => RecordingType.Continuous,
                RecordingMode.Motion => RecordingType.Vmd,
                _ => RecordingType.Unknown,
            };
            var streamProfileName = this.defaultStreamProfileService.GetDefaultProfileName(quality, camera.SerialNumber, camera.VideoSourceIndex);
            var configuration = new ScheduledRecordConfiguration(recordingType, storageId, enableRecording, streamProfileName, null, null, recordingGroupId);

            await this.scheduledRecordingService.SetRecordConfigurationAsync(onDevice, camera, configuration, false, ct);
        }
    }
}
