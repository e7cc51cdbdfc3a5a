/*
 * Controls a camera's light asynchronously: it turns the light on at a given level or off, and
 * checks whether the camera has a light and whether it is on; every call but the existence check
 * takes a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Light.Private
{
    internal interface ILightControlService
    {
        Task TurnLightOnAsync(Camera camera, int lightLevel, CancellationToken token);

        Task TurnLightOffAsync(Camera camera, CancellationToken token);

        Task<bool> GetLightExistsAsync(Camera camera);

        Task<bool> IsLightOnAsync(Camera camera, CancellationToken token);
    }
}
