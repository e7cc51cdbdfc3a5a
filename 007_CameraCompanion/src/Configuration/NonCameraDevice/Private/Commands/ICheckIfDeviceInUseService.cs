/*
 * Asynchronously checks whether other devices use a device and prompts the user, returning a bool,
 * with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.Commands
{
    internal interface ICheckIfDeviceInUseService
    {
        Task<bool> PromptUserIfInUseByOtherDevicesAsync(CompanionDevice companionDevice, CancellationToken ct);
    }
}
