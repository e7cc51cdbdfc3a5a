/*
 * Event type strings for device update and deletion events.
 */
namespace NorraRia.Event.Device
{
    public static class DeviceEventTypeConstants
    {
        public const string Updated = "updated";
        public const string Deleted = "deleted";
    }
}
