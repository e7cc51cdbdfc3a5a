/*
 * Maps an integer geo id to a RegionFrequency value.
 */
namespace CameraCompanion.SetupWizard.InstallCameras.Private.CaptureFrequency.Private
{
    interface IPowerLineFrequency
    {
        RegionFrequency GetFrequency(int geoId);
    }
}
