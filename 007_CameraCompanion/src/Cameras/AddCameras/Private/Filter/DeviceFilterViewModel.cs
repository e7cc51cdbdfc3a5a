/*
 * Shows whether discovered devices are being limited by a serial-number filter, reading that
 * setting once when the view model is created.
 */
using CameraCompanion.SetupWizard.Discovery.SerialFilter;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.AddCameras.Private.Filter;

[SingleInstance]
internal class DeviceFilterViewModel : ViewModelBase
{
    public DeviceFilterViewModel(ICheckFilteringService checkFilteringService)
    {
        IsDevicesFiltered = checkFilteringService.IsUsingSerialNumberFilter();
    }

    public bool IsDevicesFiltered { get; }
}
