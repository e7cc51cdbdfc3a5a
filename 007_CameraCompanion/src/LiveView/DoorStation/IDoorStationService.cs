/*
 * Asynchronously tells whether a given device is a door station.
 */
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.LiveView.DoorStation
{
    /// <summary>
    /// Implemented by DoorStationService.
    /// </summary>
    internal interface IDoorStationService
    {
        Task<bool> IsDoorStationAsync(Device device);
    }
}
