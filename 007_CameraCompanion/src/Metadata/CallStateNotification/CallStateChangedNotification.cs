/*
 * Immutable pair of a device serial number and its new call state, created and pushed to observers
 * each time the call-state mediator publishes.
 */
using Common;
using CameraCompanion.LiveView.DoorStation;

namespace CameraCompanion.Metadata.CallStateNotification
{
    public class CallStateChangedNotification
    {
        public CallStateChangedNotification(SerialNumber serialNumber, CallState newCallState)
        {
            SerialNumber = serialNumber;
            NewCallState = newCallState;
        }

        public SerialNumber SerialNumber { get; }
        public CallState NewCallState { get; }
    }
}
