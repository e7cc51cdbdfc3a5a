/*
 * Reads a camera's audio status and turns its audio on or off; the bool result of SetAudioAsync
 * tells whether it succeeded.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Audio.Configuration
{
    internal interface IAudioConfigurationService
    {
        Task<CameraAudioStatus> GetAudioStatusAsync(CameraId cameraId, CancellationToken ct);

        Task<bool> SetAudioAsync(CameraId cameraId, bool enableAudio, CancellationToken ct);
    }
}
