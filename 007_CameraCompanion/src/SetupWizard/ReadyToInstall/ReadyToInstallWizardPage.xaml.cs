using System.Windows.Controls;

namespace CameraCompanion.SetupWizard.ReadyToInstall
{
    /// <summary>
    /// Interaction logic for ReadyToInstallWizardPage.xaml
    /// </summary>
    internal partial class ReadyToInstallWizardPage : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ReadyToInstallWizardPage()
        {
            // Loads the XAML layout; the data context is expected to be the ready-to-install view
            // model.
            this.InitializeComponent();
        }
    }
}
