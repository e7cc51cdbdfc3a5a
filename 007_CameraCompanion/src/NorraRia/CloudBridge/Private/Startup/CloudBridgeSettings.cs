/*
 * Declares the cloud bridge communication mode as a read-only application setting whose default
 * value is "auto".
 */
using Common.Settings;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Startup
{
    internal class CloudBridgeSettings
    {
        internal class CloudBridgeCommunicationModeSetting : ApplicationReadOnlySetting<string>, ICloudBridgeCommunicationModeSetting
        {
            public CloudBridgeCommunicationModeSetting() : base("auto")
            {
            }
        }
    }
}
