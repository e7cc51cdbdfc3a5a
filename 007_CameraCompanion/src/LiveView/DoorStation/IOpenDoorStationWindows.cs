using System.Collections.Generic;
using System.Windows;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IOpenDoorStationWindows
    {
        IReadOnlyCollection<Point> GetOpenWindowsPositions(IDoorStationWindowViewModel viewModelToExclude);
    }
}
