/*
 * Code-behind for the telemetry notification page of the initial setup wizard; its constructor
 * only loads the XAML-defined page.
 */
namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Interaction logic for TelemetryNotificationWizardPage.xaml
    /// </summary>
    internal partial class TelemetryNotificationWizardPage
    {
        public TelemetryNotificationWizardPage()
        {
            InitializeComponent();
        }
    }
}
