using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationService
    {
        Task<bool> IsDoorStationAsync(Device device);
    }
}
