/*
 * Holds the fixed set of facts gathered about one device while it is being added: how to reach it,
 * the credential that worked, its identity, its firmware state and the builder the wizard uses for
 * it. Every value is set once in the constructor and exposed through get-only properties, so an
 * instance can be passed between wizard steps without changing.
 */
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix.TelvonexCameraAssistant;
using Common;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;

namespace CameraCompanion.Cameras.AddCameras.Private
{
    internal class AddDeviceInfo
    {
        /// <summary>
        /// Null connection info, credential, hardware id or AcaInfo is rejected, as is a null or
        /// blank serial number, model name or firmware version; wizardDeviceBuilder and
        /// highestAvailableFirmwareVersion are not checked and may be null.
        /// </summary>
        public AddDeviceInfo(ConnectionInfo connectionInfo, NetworkCredential networkCredential, SerialNumber serialNumber, string firmwareVersion, HardwareId hardwareId, string modelName, ProductType productType, IWizardDeviceBuilder wizardDeviceBuilder, bool isRestoreNeeded, AcaInfo acaInfo, string highestAvailableFirmwareVersion)
        {
            Parameter.RequiresNotNull(connectionInfo);
            Parameter.RequiresNotNull(networkCredential);
            // The serial number is checked through its string conversion, so a SerialNumber
            // holding a blank value is rejected too.
            Parameter.RequiresNotNullOrWhiteSpace((string)serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(modelName);
            Parameter.RequiresNotNullOrWhiteSpace(firmwareVersion);
            Parameter.RequiresNotNull(hardwareId);
            Parameter.RequiresNotNull(acaInfo);

            this.ConnectionInfo = connectionInfo;
            this.NetworkCredential = networkCredential;
            this.SerialNumber = serialNumber;
            this.FirmwareVersion = firmwareVersion;
            this.HardwareId = hardwareId;
            this.ModelName = modelName;
            this.ProductType = productType;
            this.WizardDeviceBuilder = wizardDeviceBuilder;
            this.IsRestoreNeeded = isRestoreNeeded;
            this.AcaInfo = acaInfo;
            this.HighestAvailableFirmwareVersion = highestAvailableFirmwareVersion;
        }

        public ConnectionInfo ConnectionInfo { get; }

        public NetworkCredential NetworkCredential { get; }

        public SerialNumber SerialNumber { get; }

        public ProductType ProductType { get; }

        public IWizardDeviceBuilder WizardDeviceBuilder { get; }

        public bool IsRestoreNeeded { get; }

        public string FirmwareVersion { get; }

        public HardwareId HardwareId { get; }

        public string ModelName { get; }

        public AcaInfo AcaInfo { get; }

        public string HighestAvailableFirmwareVersion { get; }
    }
}
