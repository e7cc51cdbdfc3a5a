/*
 * Fixed storage kind labels, from stream storage and network share through SD card variants to no
 * storage.
 */
namespace CameraCompanion.Telemetry
{
    static class TelemetryConstants
    {
        public const string StreamStorage = "Stream storage";
        public const string NetworkShare = "Network share";
        public const string ThirdPartySdCard = "Third party SD card";
        public const string TelvonexSdCard = "Telvonex SD card";
        public const string UnknownSdCard = "Unknown SD card";
        public const string NoStorage = "No storage";
    }
}
