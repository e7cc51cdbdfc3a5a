/*
 * Device path templates with {0} as a device or folder id and {1} as a topic or video channel id;
 * add and remove use a v2 prefix while the others do not.
 */
namespace NorraRia.Devices.Private
{
    internal static class DevicesApiConstants
    {
        internal const string AddDevicePath = "/v2/devices";
        internal const string RemoveDevicePath = "/v2/devices/{0}";
        internal const string GetDevicePath = "/devices/{0}";
        internal const string GetDevicesFromFolderPath = "/folders/{0}/devices";
        internal const string UpdateDevicePath = "/devices/{0}";
        internal const string EventTopicPath = "/devices/{0}/eventtopics";
        internal const string RemoveEventTopicPath = "/devices/{0}/eventtopics/{1}";
        internal const string GetVideoChannelsPath = "/devices/{0}/videochannels";
        internal const string GetSnapshotPath = "/devices/{0}/videochannels/{1}/snapshot";
    }
}
