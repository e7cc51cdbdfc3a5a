/*
 * Lists the four wizard kinds that IWizardService.OpenWizard accepts.
 */
namespace CameraCompanion.Wizard
{
    internal enum WizardType
    {
        InitialSetup,
        CreateSite,
        AddDevices,
        InstallWebRTC
    }
}
