using Common;
using CameraCompanion.LiveView.DoorStation;

namespace CameraCompanion.Metadata.CallStateNotification
{
    /// <summary>
    /// Publishes call state changed events with device serial number as a source. 
    /// </summary>
    internal interface ICallStatePublisher
    {
        /// <summary>
        /// The serial number marks which device the call state came from.
        /// </summary>
        void Publish(SerialNumber serialNumber, CallState callState);
    }
}
