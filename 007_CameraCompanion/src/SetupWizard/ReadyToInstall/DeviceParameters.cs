/*
 * Immutable set of device facts used to build a DeviceViewModel: product type, serial number,
 * name, model name, whether pairing is required, the raw current firmware version string and the
 * list of firmware deployments. The constructor only copies its arguments and checks none of them.
 * DeviceViewModel treats the last deployment in the list as the target firmware and parses the
 * version string itself.
 */
using System.Collections.Immutable;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using Common;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    public class DeviceParameters
    {
        public ProductType ProductType { get; }

        public SerialNumber SerialNumber { get; }

        public string Name { get; }

        public string ModelName { get; }

        public bool RequiresPairing { get; }

        /// <summary>
        /// Raw text; it may fail to parse, which DeviceViewModel treats as an unknown version.
        /// </summary>
        public string CurrentVersion { get; }

        public IImmutableList<FirmwareDeployment> FirmwareDeployments { get; }

        public DeviceParameters(
            ProductType productType,
            SerialNumber serialNumber,
            string name,
            string modelName,
            bool requiresPairing,
            string currentVersion,
            IImmutableList<FirmwareDeployment> firmwareDeployments
        )
        {
            ProductType = productType;
            SerialNumber = serialNumber;
            Name = name;
            ModelName = modelName;
            RequiresPairing = requiresPairing;
            CurrentVersion = currentVersion;
            FirmwareDeployments = firmwareDeployments;
        }
    }
}
