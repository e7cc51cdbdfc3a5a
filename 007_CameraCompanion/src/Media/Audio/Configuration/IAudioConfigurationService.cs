using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Audio.Configuration
{
    internal interface IAudioConfigurationService
    {
        Task<bool> SetAudioAsync(CameraId cameraId, bool enableAudio, CancellationToken ct);
    }
}
