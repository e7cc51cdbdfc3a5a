/*
 * Carries one device's connection status change, with old and new status, serial number and device
 * id, as an immutable event payload.
 */
using System.Globalization;
using Common;

namespace CameraCompanion.Devices.DeviceConnection
{
    public class ConnectionStatusChangedNotification
    {
        public ConnectionStatusChangedNotification(SerialNumber serialNumber, string deviceId, ConnectionStatus oldStatus, ConnectionStatus newStatus)
        {
            SerialNumber = serialNumber;
            DeviceId = deviceId;
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public SerialNumber SerialNumber { get; }

        public string DeviceId { get; }

        public ConnectionStatus OldStatus { get; }

        public ConnectionStatus NewStatus { get; }
        
        public override string ToString()
        {
            // Gives culture-invariant text of the form serial,old->new. DeviceId is not included.
            return string.Format(CultureInfo.InvariantCulture, "{0},{1}->{2}", SerialNumber, OldStatus, NewStatus);
        }
    }
}
