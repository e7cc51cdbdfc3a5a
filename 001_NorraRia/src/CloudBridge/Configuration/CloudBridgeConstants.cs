/*
 * Relative paths of the cloud bridge HTTP API, one each for configuration, device entries, long
 * polling and access token updates.
 */
namespace NorraRia.CloudBridge.Configuration
{
    public static class CloudBridgeConstants
    {
        public const string CloudBridgeConfigPath = "/api/config";
        public const string CloudBridgeDevicePath = "/api/device";
        public const string CloudBridgeLongPollingPath = "/api/longpoll";
        public const string CloudBridgeAccessTokenPath = "/api/token";
    }
}
