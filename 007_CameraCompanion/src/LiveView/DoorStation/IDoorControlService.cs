using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorControlService
    {
        Task<bool> OpenDoorAsync(CameraId cameraId);
    }
}
