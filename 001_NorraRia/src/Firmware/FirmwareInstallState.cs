/*
 * Firmware installation states written as upper-case JSON strings from their EnumMember values,
 * for example SendingFirmware as SENDING_FW and WaitingForMaintenanceModeEnter as
 * WAITING_FOR_MAINTENANCE_MODE_ENTER; Created is the zero value.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace NorraRia.Firmware
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum FirmwareInstallState
    {
        [EnumMember(Value = "CREATED")] Created,
        [EnumMember(Value = "STARTED")] Started,
        [EnumMember(Value = "WAITING_FOR_MAINTENANCE_MODE_ENTER")] WaitingForMaintenanceModeEnter,
        [EnumMember(Value = "SENDING_FW")] SendingFirmware,
        [EnumMember(Value = "WAITING_FOR_DEVICE")] WaitingForDevice,
        [EnumMember(Value = "COMPLETED")] Completed,
        [EnumMember(Value = "RETRY")] Retry,
        [EnumMember(Value = "FAILED")] Failed
    }
}
