/*
 * Message carrying the serial number of the device whose selection changed; it holds no other
 * state.
 */
using TelvonexCommon = global::Common;

namespace CameraCompanion.Configuration
{
    public class DeviceSelectionChangedNotification
    {
        public DeviceSelectionChangedNotification(TelvonexCommon.SerialNumber serialNumber)
        {
            SerialNumber = serialNumber;
        }

        public TelvonexCommon.SerialNumber SerialNumber { get; }
    }
}
