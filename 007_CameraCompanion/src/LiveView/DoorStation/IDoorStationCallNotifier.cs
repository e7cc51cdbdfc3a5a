using System;
using Common;

namespace CameraCompanion.LiveView.DoorStation
{
    internal interface IDoorStationCallNotifier
    {
        event EventHandler FirstCall;

        event EventHandler NoMoreCalls;

        void NotifyCallAnswered(SerialNumber serialNumber);

        void NotifyCallEnded(SerialNumber serialNumber);
    }
}
