/*
 * Groups one device's serial number and product type with its child view models for PoE restart,
 * name and status. Each child is built in the constructor through an injected factory. Dispose
 * releases the name and status view models. DevicesConfigurationViewModel calls it when the device
 * leaves the session.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Status;
using CameraCompanion.Devices.Name.ViewModel;
using CameraCompanion.Devices.Nvr.Poe;
using CameraCompanion.Devices.ProductInfo;
using Common;
using System;
using Telvonex.Core.Logging;

namespace CameraCompanion.Configuration.NonCameraDevice.Private.ViewModels.Item
{
    internal class DeviceItemViewModel : ViewModelBase, IDeviceItemViewModel
    {
        private readonly ILog log = Log.Create();

        public DeviceItemViewModel(SerialNumber serialNumber, ProductType productType,
            Func<SerialNumber, IDeviceStatusViewModel> statusProvider,
            Func<SerialNumber, IDeviceNameViewModel> deviceNameViewModelProvider,
            Func<RestartPoeViewModelParameters, IRestartPoeViewModel> restartPoeViewModel)
        {
            // An empty serial number is rejected before any child view model is built.
            Parameter.Requires(!serialNumber.IsEmpty);

            log.Debug($"Created for {serialNumber}");
            SerialNumber = serialNumber;
            ProductType = productType;

            // The restart view model receives both the serial number and the product type, while
            // the name and status view models receive only the serial number.
            RestartPoeViewModel = restartPoeViewModel(new RestartPoeViewModelParameters(serialNumber, productType));
            DeviceNameViewModel = deviceNameViewModelProvider(SerialNumber);
            StatusViewModel = statusProvider(SerialNumber);
        }

        public SerialNumber SerialNumber { get; }

        public IRestartPoeViewModel RestartPoeViewModel { get; }

        public ProductType ProductType { get; }

        public IDeviceNameViewModel DeviceNameViewModel { get; }

        public IDeviceStatusViewModel StatusViewModel { get; }

        public void Dispose()
        {
            log.Debug("Disposing");
            DeviceNameViewModel.Dispose();
            StatusViewModel.Dispose();
        }
    }
}
