using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard
{
    /// <summary>
    /// The first-time setup page that adds the firewall rule.
    /// </summary>
    internal interface ICreateFirewallRuleWizardPageViewModel : IWizardPage
    {
    }
}
