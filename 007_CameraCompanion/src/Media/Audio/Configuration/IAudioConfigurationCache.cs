/*
 * Keeps camera audio status by camera id, with an asynchronous read and a synchronous update.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Audio.Configuration
{
    internal interface IAudioConfigurationCache
    {
        Task<CameraAudioStatus> GetAudioStatusAsync(CameraId cameraId);

        void UpdateAudioStatus(CameraId cameraId, CameraAudioStatus audioStatus);
    }
}
