/*
 * Describes one firmware install on a device: when it was created, a reference to the device, the
 * old and new versions, the install state, when that state last changed, and a status string.
 */
using System;

using NorraRia.Common;
using NorraRia.Firmware;

using Newtonsoft.Json;

namespace NorraRia.Event.Firmware
{
    [JsonObject]
    public class FirmwareInstallDataDto
    {
        public FirmwareInstallDataDto(
            string createdTime,
            ReferenceDto device,
            string newVersion,
            string oldVersion,
            FirmwareInstallState state,
            DateTime stateChangeTime,
            string status)
        {
            CreatedTime = createdTime;
            Device = device;
            NewVersion = newVersion;
            OldVersion = oldVersion;
            State = state;
            StateChangeTime = stateChangeTime;
            Status = status;
        }

        /// <summary>
        /// Kept as a raw string, unlike StateChangeTime, which is parsed into a DateTime.
        /// </summary>
        public string CreatedTime { get; }

        public ReferenceDto Device { get; }

        public string NewVersion { get; }

        public string OldVersion { get; }

        public FirmwareInstallState State { get; }

        public DateTime StateChangeTime { get; }

        public string Status { get; }
    }
}
