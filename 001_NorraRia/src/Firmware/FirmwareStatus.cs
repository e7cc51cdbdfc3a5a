/*
 * Firmware state of a device: up to date, ready for deployment, or mid-deployment.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Firmware
{
    public enum FirmwareStatus
    {
        UpToDate,
        CanDeployFirmware,
        OngoingDeployment
    }
}
