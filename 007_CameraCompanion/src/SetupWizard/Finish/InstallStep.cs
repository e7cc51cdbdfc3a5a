/*
 * Names the stages of a setup wizard installation run.
 */
namespace CameraCompanion.SetupWizard.Finish
{
    internal enum InstallStep
    {
        InstallFirmware,
        SetUpRemoteCommunication,
        ConfigureDevices,
    }
}
