/*
 * Supplies the cloud bridge environment as a string; internal by default.
 */
namespace CameraCompanion.Wrappers.Connect.CloudBridge.Private
{
    interface ICloudBridgeEnvironmentProvider
    {
        string GetEnvironment();
    }
}
