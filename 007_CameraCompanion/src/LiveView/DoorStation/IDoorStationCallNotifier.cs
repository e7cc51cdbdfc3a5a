/*
 * Takes reports of answered and ended door station calls by serial number, and exposes first-call
 * and no-more-calls events.
 */
using System;
using Common;

namespace CameraCompanion.LiveView.DoorStation
{
    public interface IDoorStationCallNotifier
    {
        event EventHandler FirstCall;

        event EventHandler NoMoreCalls;

        void NotifyCallAnswered(SerialNumber serialNumber);

        void NotifyCallEnded(SerialNumber serialNumber);
    }
}
