/*
 * Sets a folder's firmware policy through the firmware client wrapper, always with an ASAP
 * schedule. The track comes from an application setting when that setting names a valid
 * FirmwareTrack member, and is the enum's default value otherwise.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Firmware;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Settings;
using CameraCompanion.Wrappers.Connect.Firmware;

namespace CameraCompanion.NorraRia.Folders.Private.FirmwarePolicy
{
    internal class FirmwarePolicyService : IFirmwarePolicyService
    {
        private readonly IFirmwareTrackSetting firmwareTrackSetting;
        private readonly IFirmwareClientWrapper firmwareClientWrapper;

        public FirmwarePolicyService(IFirmwareTrackSetting firmwareTrackSetting, IFirmwareClientWrapper firmwareClientWrapper)
        {
            this.firmwareTrackSetting = firmwareTrackSetting;
            this.firmwareClientWrapper = firmwareClientWrapper;
        }

        public Task<bool> SetFirmwarePolicyAsync(string folderId, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(folderId, nameof(folderId));

            // An empty setting and an unparsable setting both fall back to default(FirmwareTrack);
            // only the parse failure is logged.
            var firmwareTrack = TryGetFirmwareTrackFromSetting(out var settingTrack) ? settingTrack : default(FirmwareTrack);
            return firmwareClientWrapper.SetFolderPolicyAsync(folderId, firmwareTrack, ScheduleType.Asap, ct);
        }

        private bool TryGetFirmwareTrackFromSetting(out FirmwareTrack firmwareTrack)
        {
            firmwareTrack = default;

            // A missing or blank setting returns false and writes no log entry.
            if (string.IsNullOrWhiteSpace(firmwareTrackSetting.Value))
            {
                return false;
            }

            {
                // Enum.TryParse is case-sensitive here and also accepts numeric strings, so "1"
                // maps to the member with value 1. When parsing fails, firmwareTrack is left at
                // its default value.
                var matched = Enum.TryParse(firmwareTrackSetting.Value, out firmwareTrack);
                if (matched)
                {
                    Log.Info($"Using firmware track from setting: {firmwareTrack}.");
                }
                else
                {
                    Log.Warn($"Unable to use firmware track '{firmwareTrackSetting.Value}' from setting. Valid values: {String.Join(", ", Enum.GetNames(typeof(FirmwareTrack)))}.");
                }

                return matched;
            }
        }
    }
}
