/*
 * Decides whether a device's firmware version is supported for its product type and reports the
 * minimum versions it uses. With the allow-all setting on, every version passes. Otherwise
 * speakers, PritaRo and IO modules each need one minimum, while door stations and all other types
 * pass either at their ComAgent minimum or at a lower minimum that counts only when the highest
 * available version is known and below the ComAgent minimum. GetAllMinimumRequiredFirmwareVersions
 * returns the same minimums as pairs, with null where a type has only one.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using System;
    using Telvonex.Core.Contracts;
    using CameraCompanion.Devices.ProductInfo;
    using AddCamerasFirmwareVersionParser = CameraCompanion.Cameras.AddCameras.Firmware.FirmwareVersionParser;

    internal sealed class SupportedFirmwareService : ISupportedFirmwareService
    {
        private static readonly Version MinimumNvrFirmwareVersion = new Version(9, 20);
        private static readonly Version MinimumSpeakerVersion = new Version(1, 94);
        private static readonly Version MinimumDoorStationVersionWithComAgentSupport = new Version(1, 65, 4);
        private static readonly Version MinimumDoorStationVersionWithoutComAgentSupport = new Version(1, 0);
        private static readonly Version MinimumVersionWithComAgentSupport = new Version(8, 40);
        private static readonly Version MinimumVersionWithoutComAgentSupport = new Version(5, 50);
        private static readonly Version MinimumIoModuleVersion = new Version(1, 84);
        /// <summary>
        /// Read once in the constructor, so this instance keeps the setting's value from that
        /// moment.
        /// </summary>
        private readonly bool allowAllFirmwareVersions;

        public SupportedFirmwareService(IAllowAllFirmwareVersionsSetting allowAllFirmwareVersionsSetting)
        {
            this.allowAllFirmwareVersions = allowAllFirmwareVersionsSetting.Value;
        }

        public bool IsSupported(string firmwareVersion, string highestAvailableFirmwareVersion, ProductType productType)
        {
            // Only the current version is validated, and before the allow-all shortcut, so it is
            // checked even when all versions are allowed.
            firmwareVersion.RequiresNotNullOrWhiteSpace();

            if (this.allowAllFirmwareVersions)
            {
                return true;
            }

            var parsedFirmwareVersion = AddCamerasFirmwareVersionParser.TryParseFirmware(firmwareVersion);
            var parsedHighestAvailableFirmwareVersion = AddCamerasFirmwareVersionParser.TryParseFirmware(highestAvailableFirmwareVersion);

            switch (productType)
            {
                case ProductType.Speaker:
                    return parsedFirmwareVersion >= SupportedFirmwareService.MinimumSpeakerVersion;
                case ProductType.PritaRo:
                    return parsedFirmwareVersion >= SupportedFirmwareService.MinimumNvrFirmwareVersion;
                case ProductType.DoorStation:
                    // Example: a door station on 1.65.4 or later passes directly; on 1.30 it
                    // passes only if the highest available version is known and below 1.65.4.
                    return parsedFirmwareVersion >= SupportedFirmwareService.MinimumDoorStationVersionWithComAgentSupport ||
                        DoorStationIsSupportedWithoutComAgentSupport(parsedFirmwareVersion, parsedHighestAvailableFirmwareVersion);
                case ProductType.IoModule:
                    return parsedFirmwareVersion >= SupportedFirmwareService.MinimumIoModuleVersion;
                default:
                    // Example: 8.40 passes directly; 6.0 passes when the highest available is 7.0,
                    // since 7.0 is below 8.40 and 6.0 is at least 5.50, but fails when the highest
                    // available is 9.0.
                    return parsedFirmwareVersion >= SupportedFirmwareService.MinimumVersionWithComAgentSupport ||
                        IsSupportedWithoutComAgentSupport(parsedFirmwareVersion, parsedHighestAvailableFirmwareVersion);
            }
        }

        /// <summary>
        /// The second value is null for the types that use a single minimum.
        /// </summary>
        public MinimumFirmwareVersionInfo GetAllMinimumRequiredFirmwareVersions(ProductType productType)
        {
            switch (productType)
            {
                case ProductType.Speaker:
                    return new MinimumFirmwareVersionInfo(MinimumSpeakerVersion, null);
                case ProductType.PritaRo:
                    return new MinimumFirmwareVersionInfo(MinimumNvrFirmwareVersion, null);
                case ProductType.DoorStation:
                    return new MinimumFirmwareVersionInfo(
                        MinimumDoorStationVersionWithComAgentSupport,
                        MinimumDoorStationVersionWithoutComAgentSupport);
                case ProductType.IoModule:
                    return new MinimumFirmwareVersionInfo(MinimumIoModuleVersion, null);
                default:
                    return new MinimumFirmwareVersionInfo(MinimumVersionWithComAgentSupport, MinimumVersionWithoutComAgentSupport);
            }
        }

        private static bool DoorStationIsSupportedWithoutComAgentSupport(Version currentVersion, Version highestAvailableVersion)
        {
            return IsSupportedWithoutComAgentSupport(currentVersion, highestAvailableVersion, 
                MinimumDoorStationVersionWithComAgentSupport, 
                MinimumDoorStationVersionWithoutComAgentSupport);
        }

        private static bool IsSupportedWithoutComAgentSupport(Version currentVersion, Version highestAvailableVersion)
        {
            return IsSupportedWithoutComAgentSupport(currentVersion, highestAvailableVersion, MinimumVersionWithComAgentSupport,
                MinimumVersionWithoutComAgentSupport);
        }

        /// <summary>
        /// Reached from IsSupported only after the ComAgent check has failed, so there the null
        /// branch gives false and the lower minimum applies only when no available version reaches
        /// the ComAgent minimum.
        /// </summary>
        private static bool IsSupportedWithoutComAgentSupport(Version currentVersion, Version highestAvailableVersion,
            Version versionWithComAgentSupport, Version versionWithoutComAgentSupport)
        {
            if (highestAvailableVersion == null)
            {
                return currentVersion >= versionWithComAgentSupport;
            }

            return highestAvailableVersion < versionWithComAgentSupport &&
                   currentVersion >= versionWithoutComAgentSupport;
        }
    }
}
