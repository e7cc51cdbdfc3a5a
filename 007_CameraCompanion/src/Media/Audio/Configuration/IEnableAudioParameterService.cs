using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Audio.Configuration
{
    internal interface IEnableAudioParameterService
    {
        Task EnableAsync(Camera camera, CancellationToken ct);
    }
}
