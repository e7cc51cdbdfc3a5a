/*
 * Reports the positions of the open door station windows as points, leaving out the window of one
 * given view model.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using System;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Session.Notifications;
using CameraCompanion.Session;
using Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;

namespace CameraCompanion.LiveView.DoorStation.Private
{
    internal interface IOpenDoorStationWindows
    {
        /// <summary>
        /// Passing the caller's own view model keeps its window out of the result, so the caller
        /// gets only the positions of the other windows.
        /// </summary>
        IReadOnlyCollection<Point> GetOpenWindowsPositions(IDoorStationWindowViewModel viewModelToExclude);
    }
}
