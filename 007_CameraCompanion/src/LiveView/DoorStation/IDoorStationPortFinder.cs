using System.Threading.Tasks;
using CameraCompanion.Devices.IOPorts;
using Common;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationPortFinder
    {
        Task<IOPort> TryGetDoorStationPortAsync(SerialNumber serialNumber);
    }
}
