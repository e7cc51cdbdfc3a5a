/*
 * Event data for a closed door station window, carrying the serial number it was constructed with.
 */
#region Namespaces

namespace CameraCompanion.LiveView.DoorStation.Private
{
    using System;
    using global::Common;

    #endregion

    internal class DoorStationWindowClosedEventArgs : EventArgs
    {
        public DoorStationWindowClosedEventArgs(SerialNumber serialNumber)
        {
            this.SerialNumber = serialNumber;
        }

        public SerialNumber SerialNumber { get; }
    }
}
