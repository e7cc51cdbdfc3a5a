/*
 * Decides whether the initial setup wizard needs to open by reading the flag set from the injected
 * retriever and returning true when any of its four pages still wants to be shown. It also logs
 * when the firewall wrapper reports the Windows firewall as disabled, but that check has no effect
 * on the returned value.
 */
using Telvonex.Core.Logging;
using Common.WindowsFirewall;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// Implements <see cref="IInitialSetupWizardCheckerService" />.
    /// </summary>
    internal class InitialSetupWizardCheckerService : IInitialSetupWizardCheckerService
    {
        private readonly IInitialSetupWizardFlagsRetriever initialSetupWizardFlagsRetriever;
        private readonly IWindowsFirewallWrapper windowsFirewallWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="InitialSetupWizardCheckerService" /> class.
        /// </summary>
        /// <param name="initialSetupWizardFlagsRetriever">The flags for the initial setup wizard.</param>
        /// <param name="windowsFirewallWrapper">The windows firewall wrapper.</param>
        public InitialSetupWizardCheckerService(IInitialSetupWizardFlagsRetriever initialSetupWizardFlagsRetriever, IWindowsFirewallWrapper windowsFirewallWrapper)
        {
            this.initialSetupWizardFlagsRetriever = initialSetupWizardFlagsRetriever;
            this.windowsFirewallWrapper = windowsFirewallWrapper;
        }

        /// <inheritdoc />
        public bool ShouldShowInitialSetupWizard()
        {
            // The retriever builds the flags on first access and caches them, so registry and
            // firewall state are read once per retriever instance and later calls see the same
            // values.
            var wizardFlags = initialSetupWizardFlagsRetriever.InitialSetupWizardFlags;

            if (!windowsFirewallWrapper.IsEnabled())
            {
                Log.Info("The windows firewall is not being used by the user.");
            }

            // True if at least one page flag is set; for example, all false except
            // ShouldShowFirewallPage still yields true.
            return wizardFlags.ShouldShowSelectLanguagePage ||
                   wizardFlags.ShouldShowLicenseAgreementPage ||
                   wizardFlags.ShouldShowTelemetryNotificationPage ||
                   wizardFlags.ShouldShowFirewallPage;
        }
    }
}
