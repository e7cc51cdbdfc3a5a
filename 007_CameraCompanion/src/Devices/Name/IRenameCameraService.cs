/*
 * Tries to rename a camera, returning whether it succeeded; the token allows cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Name
{
    internal interface IRenameCameraService
    {
        Task<bool> TryRenameAsync(Camera camera, string newName, CancellationToken ct);
    }
}
