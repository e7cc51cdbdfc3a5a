/*
 * Reads a NameValueCollection of device parameters to tell whether a device has multiple ports and
 * to get a nullable video source count.
 */
using System.Collections.Specialized;

namespace CameraCompanion.Devices.Parameters
{
    public interface IVapixParametersParser
    {
        bool IsMultiplePortDevice(NameValueCollection parameters);

        int? GetVideoSourceCount(NameValueCollection parameters);
    }
}
