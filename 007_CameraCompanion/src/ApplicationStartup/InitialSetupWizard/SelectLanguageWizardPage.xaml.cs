namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Interaction logic for SelectLanguageWizardPage.xaml
    /// </summary>
    internal partial class SelectLanguageWizardPage
    {
        public SelectLanguageWizardPage()
        {
            InitializeComponent();
        }
    }
}
