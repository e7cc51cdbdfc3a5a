/*
 * Returns the current location as an integer and takes no arguments.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    interface ILocationService
    {
        int GetCurrentLocation();
    }
}
