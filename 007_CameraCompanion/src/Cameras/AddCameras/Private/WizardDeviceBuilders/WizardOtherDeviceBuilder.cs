/*
 * Holds the device, model, firmware, product type, hardware id and deployment list gathered during
 * contact, and passes them to a WizardOtherDevice together with the chosen name and credentials.
 * Unlike the camera builder, it makes no decisions of its own.
 */
using System.Collections.Immutable;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.SetupWizard;
using static Telvonex.Core.Contracts.Parameter;
using HardwareId = Telvonex.Firmware.FirmwareInfo.HardwareId;

namespace CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders
{
    internal sealed class WizardOtherDeviceBuilder : IWizardDeviceBuilder
    {
        private readonly Device device;
        private readonly string modelName;
        private readonly string firmwareVersion;
        private readonly ProductType productType;
        private readonly HardwareId hardwareId;
        private readonly IImmutableList<FirmwareDeployment> firmwareDeployments;

        public WizardOtherDeviceBuilder(Device device,
            string modelName,
            string firmwareVersion,
            ProductType productType,
            HardwareId hardwareId,
            IImmutableList<FirmwareDeployment> firmwareDeployments)
        {
            // Only the device, model, firmware and deployment list are checked; hardwareId is
            // passed on as given, null included.
            RequiresNotNull(device);
            RequiresNotNullOrWhiteSpace(modelName);
            RequiresNotNullOrWhiteSpace(firmwareVersion);
            RequiresNotNull(firmwareDeployments);

            this.device = device;
            this.modelName = modelName;
            this.firmwareVersion = firmwareVersion;
            this.productType = productType;
            this.hardwareId = hardwareId;
            this.firmwareDeployments = firmwareDeployments;
        }

        public WizardDevice Create(string name, System.Net.NetworkCredential credential)
        {
            // No connection info or capability data goes into this device, and deployment is not
            // adjusted here.
            return new WizardOtherDevice(name, device.SerialNumber, credential, modelName, firmwareVersion,
                productType, hardwareId, firmwareDeployments);
        }
    }
}
