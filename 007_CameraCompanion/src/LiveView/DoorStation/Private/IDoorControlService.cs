/*
 * Asynchronously asks to open a door for a camera id and yields a boolean result.
 */
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IDoorControlService
    {
        Task<bool> OpenDoorAsync(CameraId cameraId);
    }
}
