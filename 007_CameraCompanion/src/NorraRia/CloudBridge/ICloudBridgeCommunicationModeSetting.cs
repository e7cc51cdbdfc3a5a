using Common.Settings;

namespace CameraCompanion.NorraRia.CloudBridge
{
    /// <summary>
    /// How the cloud bridge communicates ("auto" by default).
    /// </summary>
    internal interface ICloudBridgeCommunicationModeSetting : IReadSetting<string>
    {
    }
}
