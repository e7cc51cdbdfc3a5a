/*
 * Holds one immutable notification that a camera application was initialized or deleted on a
 * device, identified by serial number and application name.
 */
using Common;

namespace CameraCompanion.Metadata.ApplicationEvent
{
    internal sealed class CameraApplicationEventNotification
    {
        public CameraApplicationEventNotification(SerialNumber serialNumber, string appName,
            CameraApplicationOperation operation)
        {
            SerialNumber = serialNumber;
            AppName = appName;
            Operation = operation;
        }

        public SerialNumber SerialNumber { get; }
        public string AppName { get; }
        public CameraApplicationOperation Operation { get; }
    }
}
