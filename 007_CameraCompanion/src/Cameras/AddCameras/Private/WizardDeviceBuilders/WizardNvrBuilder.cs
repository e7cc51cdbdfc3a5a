/*
 * Keeps the basic NVR info and firmware deployments gathered during contact, and turns them into a
 * WizardNvr once the name and credentials are chosen.
 */
using System.Collections.Immutable;
using CameraCompanion.Devices.Firmware;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Info;
using CameraCompanion.SetupWizard;
using static Telvonex.Core.Contracts.Parameter;

namespace CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders
{
    internal sealed class WizardNvrBuilder : IWizardDeviceBuilder
    {
        private readonly BasicAccessibleNvrInfo basicAccessibleNvrInfo;
        private readonly IImmutableList<FirmwareDeployment> firmwareDeployments;

        public WizardNvrBuilder(BasicAccessibleNvrInfo basicAccessibleNvrInfo,
            IImmutableList<FirmwareDeployment> firmwareDeployments)
        {
            // Both arguments are required, since Create reads the serial number, model and
            // firmware from the info.
            RequiresNotNull(basicAccessibleNvrInfo);
            RequiresNotNull(firmwareDeployments);

            this.basicAccessibleNvrInfo = basicAccessibleNvrInfo;
            this.firmwareDeployments = firmwareDeployments;
        }

        /// <summary>
        /// The product type is always set to PritaRo here, whatever type the item was listed with.
        /// </summary>
        public WizardDevice Create(string name, System.Net.NetworkCredential credential)
        {
            // The serial number comes from the NVR device inside the info, and the whole info
            // object is also passed on to the WizardNvr.
            return new WizardNvr(name, basicAccessibleNvrInfo.NvrDevice.SerialNumber, credential,
                basicAccessibleNvrInfo.ModelName, basicAccessibleNvrInfo.FirmwareVersion,
                ProductType.PritaRo, basicAccessibleNvrInfo, firmwareDeployments);
        }
    }
}
