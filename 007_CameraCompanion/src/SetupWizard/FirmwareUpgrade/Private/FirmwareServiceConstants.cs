/*
 * Holds the API key and base URL passed to the firmware service's Initialize call.
 */
namespace CameraCompanion.SetupWizard.FirmwareUpgrade.Private
{
    internal class FirmwareServiceConstants
    {
        public const string ApiKey = "<FIRMWARE_SERVICE_API_KEY>";
        public const string BaseUrl = "https://gateway.api.firmware.example/info-ext/pubapi/v2/firmwares";
    }
}
