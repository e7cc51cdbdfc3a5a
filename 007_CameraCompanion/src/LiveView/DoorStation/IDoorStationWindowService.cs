/*
 * Shows a door station window for the device with a given serial number.
 */
using Common;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationWindowService
    {
        void ShowDoorStationWindow(SerialNumber serialNumber);
    }
}
