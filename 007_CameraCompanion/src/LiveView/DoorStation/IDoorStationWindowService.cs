using System.Collections.Generic;
using System.Windows;
using Common;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationWindowService
    {
        void ShowDoorStationWindow(SerialNumber serialNumber);

        IReadOnlyCollection<Point> GetOpenWindowsPositions(IDoorStationWindowViewModel viewModelToExclude);
    }
}
