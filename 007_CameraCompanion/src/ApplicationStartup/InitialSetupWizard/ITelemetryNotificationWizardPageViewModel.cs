using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// The first-time setup page that tells about telemetry.
    /// </summary>
    internal interface ITelemetryNotificationWizardPageViewModel : IWizardPage
    {
    }
}
