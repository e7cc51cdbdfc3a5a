using CameraCompanion.SetupWizard.Discovery;

namespace CameraCompanion.Cameras.AddCameras.Private.AddManually
{
    /// <summary>
    /// Implemented by AddDeviceManuallyViewModel.
    /// </summary>
    internal interface IAddDeviceManuallyViewModel
    {
        DiscoveredDevice? Device { get; set; }
    }
}
