using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Light
{
    internal interface ILightControlService
    {
        Task TurnLightOnAsync(Camera camera, int lightLevel, CancellationToken token);

        Task TurnLightOffAsync(Camera camera, CancellationToken token);

        Task<bool> GetLightExistsAsync(Camera camera);

        Task<bool> IsLightOnAsync(Camera camera, CancellationToken token);
    }
}
