/*
 * Read-only string setting; the interface declares nothing beyond IReadSetting.
 */
using Common.Settings;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeCommunicationModeSetting : IReadSetting<string>
    {
    }
}
