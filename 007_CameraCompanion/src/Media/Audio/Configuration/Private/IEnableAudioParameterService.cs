/*
 * Enables audio on the given camera asynchronously; the cancellation token can stop the call.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Media.Audio.Configuration.Private
{
    internal interface IEnableAudioParameterService
    {
        Task EnableAsync(Camera camera, CancellationToken ct);
    }
}
