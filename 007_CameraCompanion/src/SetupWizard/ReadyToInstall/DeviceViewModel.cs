/*
 * Base view model for one device entry in the ready-to-install list, shared by the camera and NVR
 * entries. The constructor copies the device parameters and parses the current firmware version.
 * It then decides whether any upgrade exists by comparing that version with the last firmware
 * deployment's version. When OnLoaded runs, it builds the firmware text and, only if an upgrade
 * exists, decides whether that upgrade is required by checking minimum versions from the supported
 * firmware service. HasRequiredUpgrade therefore stays false until OnLoaded has run and an upgrade
 * was found.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.UI.Mvvm;
using CameraCompanion.Cameras.AddCameras.Firmware;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard.FirmwareUpgrade;
using Common;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    internal class DeviceViewModel : ViewModelBase
    {
        private readonly ISupportedFirmwareService supportedFirmwareService;
        /// <summary>
        /// Null when the version string could not be parsed; later code shows this as unknown and
        /// treats it as needing a required upgrade.
        /// </summary>
        private readonly Version currentVersion;
        private readonly IImmutableList<FirmwareDeployment> firmwareDeployments;

        public string Name { get; }

        public SerialNumber SerialNumber { get; }

        public string ModelName { get; }

        public ProductType ProductType { get; }

        public string FirmwareInfo
        {
            get => Get<string>();
            private set => Set<string>(value);
        }

        public bool RequiresPairing { get; }

        public bool HasAnyFirmwareUpgrade { get; }

        public bool HasRequiredUpgrade { get; private set; }

        /// <summary>
        /// Empty here; CameraViewModel overrides it with its storage text.
        /// </summary>
        public virtual string StorageText => string.Empty;

        public string ToolTip => Resources.ReadyToInstall_CameraToolTip.FormatUI(SerialNumber, ModelName);

        public DeviceViewModel(
            DeviceParameters deviceParameters,
            ISupportedFirmwareService supportedFirmwareService)
        {
            this.supportedFirmwareService = supportedFirmwareService;
            // Checked only after the service is stored and before any parameter is read.
            deviceParameters.RequiresNotNull();

            Name = deviceParameters.Name;
            SerialNumber = deviceParameters.SerialNumber;
            ModelName = deviceParameters.ModelName;
            ProductType = deviceParameters.ProductType;
            RequiresPairing = deviceParameters.RequiresPairing;
            firmwareDeployments = deviceParameters.FirmwareDeployments;

            currentVersion = FirmwareVersionParser.TryParseFirmware(deviceParameters.CurrentVersion);
            // Uses the last deployment as the target version; an empty list passes a null version
            // to the comparer.
            HasAnyFirmwareUpgrade = FirmwareComparer.HasNewerFirmware(currentVersion?.ToString(), firmwareDeployments.LastOrDefault()?.Version);
        }

        public override void OnLoaded()
        {
            FirmwareInfo = GetFirmwareInfo();
        }

        private string GetFirmwareInfo()
        {
            if (!HasAnyFirmwareUpgrade)
            {
                return Resources.ReadyToInstall_UpToDate;
            }

            // Computed only when an upgrade exists, so entries that are up to date keep
            // HasRequiredUpgrade false.
            HasRequiredUpgrade = CheckFirmware();

            // Fills the format with the update kind, the current version (or the unknown text when
            // parsing failed) and the target version from the last deployment.
            return string.Format(
                CultureInfo.CurrentCulture,
                Resources.ReadyToInstall_FirmwareFormat,
                HasRequiredUpgrade ? Resources.ReadyToInstall_RequiredUpdate : Resources.ReadyToInstall_RecommendedUpdate,
                currentVersion?.ToString() ?? Resources.Common_Unknown,
                firmwareDeployments.Last().Version
            );
        }

        /// <summary>
        /// An unparseable current version always counts as a required upgrade. Devices that require
        /// pairing are compared with the minimum for devices without agent support, and all others
        /// with the minimum for devices with agent support. Example: RequiresPairing true, current
        /// 9.80 and a WithoutComAgentSupport minimum of 10.0 give CompareTo &lt; 0, so the upgrade
        /// is required.
        /// </summary>
        private bool CheckFirmware()
        {
            if (currentVersion == null)
            {
                return true;
            }

            MinimumFirmwareVersionInfo minimumFirmwareVersionInfo = supportedFirmwareService.GetAllMinimumRequiredFirmwareVersions(ProductType);

            return (RequiresPairing && currentVersion.CompareTo(minimumFirmwareVersionInfo.WithoutComAgentSupport) < 0)
                   || (!RequiresPairing && currentVersion.CompareTo(minimumFirmwareVersionInfo.WithComAgentSupport) < 0);
        }
    }
}
