/*
 * Dialog view model for adding a device by hand. It holds the chosen DiscoveredDevice, which may
 * be null when nothing is set.
 */
using CameraCompanion.SetupWizard.Discovery;
using Telvonex.UI.Mvvm;

namespace CameraCompanion.Cameras.AddCameras.Private.AddManually
{
    /// <summary>
    /// Implemented by AddDeviceManuallyViewModel.
    /// </summary>
    internal interface IAddDeviceManuallyViewModel : IDialogViewModelBase
    {
        DiscoveredDevice? Device { get; set; }
    }
}
