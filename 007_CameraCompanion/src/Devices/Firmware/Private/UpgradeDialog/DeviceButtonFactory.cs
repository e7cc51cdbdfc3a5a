/*
 * Builds the toggle-button view models for the firmware upgrade dialog, one for each device in
 * input order. Each device gets one of three injected factory delegates, chosen by its product
 * type. PritaRo devices get the NVR kind, and types for which IsOtherDevice holds get the other
 * kind. Every remaining type gets the camera kind.
 */
using System;
using System.Collections.Immutable;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Devices.Firmware.Private.UpgradeDialog
{
    internal class DeviceButtonFactory : IDeviceButtonFactory
    {
        private readonly Func<FirmwareUpgradeDevice, ICameraDeviceToggleButtonViewModel> cameraProvider;
        private readonly Func<FirmwareUpgradeDevice, INvrDeviceToggleButtonViewModel> nvrProvider;
        private readonly Func<FirmwareUpgradeDevice, IOtherDeviceToggleButtonViewModel> otherProvider;

        public DeviceButtonFactory(
            Func<FirmwareUpgradeDevice, ICameraDeviceToggleButtonViewModel> cameraDeviceViewModelProvider,
            Func<FirmwareUpgradeDevice, INvrDeviceToggleButtonViewModel> nvrDeviceViewModelProvider,
            Func<FirmwareUpgradeDevice, IOtherDeviceToggleButtonViewModel> otherDeviceViewModelProvider)
        {
            this.cameraProvider = cameraDeviceViewModelProvider;
            this.nvrProvider = nvrDeviceViewModelProvider;
            this.otherProvider = otherDeviceViewModelProvider;
        }

        public IImmutableList<IDeviceToggleButtonViewModel> CreateViewModels(IImmutableList<FirmwareUpgradeDevice> deviceInfoList)
        {
            deviceInfoList.RequiresNotNull();

            // An empty input list produces an empty result.
            var viewModels = ImmutableArray.CreateBuilder<IDeviceToggleButtonViewModel>();

            foreach (var device in deviceInfoList)
            {
                viewModels.Add(CreateToggleButtonViewModel(device));
            }

            return viewModels.ToImmutable();
        }

        private IDeviceToggleButtonViewModel CreateToggleButtonViewModel(FirmwareUpgradeDevice firmwareUpgradeDevice)
        {
            Log.Info($"Creating firmware button for {firmwareUpgradeDevice.SerialNumber}.");

            var productType = firmwareUpgradeDevice.ProductType;

            // The arms are tried in order, so PritaRo gets the NVR view model even if
            // IsOtherDevice would also hold for it. Any type that matches neither arm falls
            // through to the camera view model.
            return productType switch
            {
                ProductType.PritaRo  => nvrProvider(firmwareUpgradeDevice),
                _ when productType.IsOtherDevice() => otherProvider(firmwareUpgradeDevice),
                _                    => cameraProvider(firmwareUpgradeDevice)
            };
        }
    }
}
