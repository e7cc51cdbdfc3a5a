/*
 * Turns recording on or off for a ValidRecordingInfo; the returned bool reports the outcome.
 */
using System.Threading.Tasks;
using CameraCompanion.Recordings.Info;

namespace CameraCompanion.Configuration.Private.Cameras.Private.Recordings
{
    internal interface IEnableDisableRecordingService
    {
        Task<bool> SetRecordingStateAsync(ValidRecordingInfo recordingInfo, bool enable);
    }
}
