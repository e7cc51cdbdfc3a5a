/*
 * Immutable record of one device's ready flag, emitted by the system-ready mediator and filtered
 * by serial and IsReady while waiting.
 */
using Common;
using Common.Mediating;
using CameraCompanion.Devices;

namespace CameraCompanion.Metadata.SystemReady
{
    internal class SystemReadyChangedNotification : IMediatorData
    {
        public SystemReadyChangedNotification(SerialNumber serialNumber, bool isReady)
        {
            SerialNumber = serialNumber;
            IsReady = isReady;
        }

        public SerialNumber SerialNumber { get; }

        public bool IsReady { get; }
    }
}
