namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// Interaction logic for CreateFirewallRuleWizardPage.xaml
    /// </summary>
    internal partial class CreateFirewallRuleWizardPage
    {
        public CreateFirewallRuleWizardPage()
        {
            InitializeComponent();
        }
    }
}
