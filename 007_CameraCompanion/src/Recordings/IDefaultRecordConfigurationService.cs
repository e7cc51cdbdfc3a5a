/*
 * Applies a recording configuration for a camera on a device in one cancellable async call: the
 * storage id, whether recording is enabled, the stream quality and the recording mode.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Recordings
{
    public interface IDefaultRecordConfigurationService
    {
        Task SetConfigurationAsync(Device onDevice, Camera camera, string storageId, bool enableRecording, StreamProfileQuality quality, RecordingMode recordingMode, CancellationToken ct);
    }
}
