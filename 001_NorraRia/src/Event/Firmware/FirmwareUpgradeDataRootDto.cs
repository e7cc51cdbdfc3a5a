/*
 * Wraps the firmware install record under a single FirmwareInstall property, which must be present
 * and non-null for Newtonsoft to accept the payload.
 */
using Newtonsoft.Json;

namespace NorraRia.Event.Firmware
{
    [JsonObject]
    public class FirmwareUpgradeDataRootDto
    {
        public FirmwareUpgradeDataRootDto(FirmwareInstallDataDto firmwareInstall)
        {
            FirmwareInstall = firmwareInstall;
        }

        [JsonProperty(Required = Required.Always)]
        public FirmwareInstallDataDto FirmwareInstall { get; }
    }
}
