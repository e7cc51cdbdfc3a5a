using System.Threading.Tasks;
using NorraRia.CloudBridge;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.Properties;
using Common.Help;
using Common.Mediating;
using Common.OS;
using Common.WindowsFirewall;
using CameraCompanion.Wizard;
using Telvonex.Core.Logging;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private.ViewModels
{
    /// <summary>
    /// Implements <see cref="ICreateFirewallRuleWizardPageViewModel"/>.
    /// </summary>
    internal class CreateFirewallRuleWizardPageViewModel : WizardPageBase<InitialSetupConfigurationResult>, ICreateFirewallRuleWizardPageViewModel
    {
        private readonly IRegistryService registryService;
        private readonly IWindowsFirewallWrapper windowsFirewallWrapper;
        private readonly ICloudBridgeExecutableProvider executableProvider;
        private readonly IInitialSetupService initialSetupService;
        private bool hasNavigatedForward;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateFirewallRuleWizardPageViewModel"/> class.
        /// </summary>
        /// <param name="registryService">Registry service.</param>
        /// <param name="windowsFirewallWrapper">The windows firewall wrapper.</param>
        /// <param name="executableProvider">Cloud bridge executable provider.</param>
        /// <param name="initialSetupService">Initial setup service.</param>
        /// <param name="mediator">Mediator.</param>
        public CreateFirewallRuleWizardPageViewModel(IRegistryService registryService,
            IWindowsFirewallWrapper windowsFirewallWrapper, ICloudBridgeExecutableProvider executableProvider, IInitialSetupService initialSetupService, IMediator mediator) : base(mediator)
        {
            this.registryService = registryService;
            this.windowsFirewallWrapper = windowsFirewallWrapper;
            this.executableProvider = executableProvider;
            this.initialSetupService = initialSetupService;
            hasNavigatedForward = false;
        }

        /// <inheritdoc />
        public override string PageTitle => Resources.InitialSetupWizard_FirewallConfiguration_Title;

        /// <inheritdoc />
        public override HelpId HelpId => global::Common.Help.HelpId.ParentPaths;

        /// <summary>
        /// Gets a value indicating whether the message that the application must run as administrator is shown.
        /// </summary>
        public bool ShowMustRunAsAdminMessage
        {
            get => Get<bool>();
            private set => Set(value);
        }

        /// <inheritdoc />
        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            // After this page has gone forward once, for example when the wizard is shown again,
            // it is always shown. The conditions below are not checked again.
            if (hasNavigatedForward)
            {
                IsSkipped = false;
                return Task.CompletedTask;
            }

            var hasAlreadyBeenEnabled = registryService.ReadApplicationKey(RegistryKeyHelper.FirewallPageShown) != null;
            var firewallIsEnabled = windowsFirewallWrapper.IsEnabled();
            var firewallRuleIsSet = windowsFirewallWrapper.IsPortAllowedForUdp(executableProvider.FilePath, 0);

            // The checks run in this order: a disabled firewall, then an existing rule, then an
            // earlier showing. Each one skips the page, so the page appears only when the firewall
            // is on, the rule is missing, and FirewallPageShown is absent.
            if (!firewallIsEnabled)
            {
                Log.Info("The firewall page was skipped because the Windows firewall is disabled.");
                IsSkipped = true;
                return Task.CompletedTask;
            }

            if (firewallRuleIsSet)
            {
                //Registry has been set by other program OR the user have set the registry via a netsh-command or via Windows Firewall -> Skip this step.
                IsSkipped = true;
                return Task.CompletedTask;
            }

            // An earlier showing with the rule now missing is logged but not offered again, which
            // matches ShouldShowFirewallPage in the retriever.
            if (hasAlreadyBeenEnabled)
            {
                // Shown was true but no such admin privileges was set => the rule has been removed.
                Log.Warn(
                    "Registry key indicates user has accepted admin privileges, but no such privileges were found. The firewall rule could be blocked, or it might be have been deleted.");
                IsSkipped = true;
                return Task.CompletedTask;
            }

            IsSkipped = false;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override bool ShouldNavigateForward()
        {
            if (hasNavigatedForward)
            {
                return true;
            }

            // The rule is added on the first forward attempt only. A failure keeps the user on
            // this page.
            return TryAddFirewallExceptionForCloudBridge();
        }

        /// <inheritdoc />
        protected override void OnNavigateForward()
        {
            if (hasNavigatedForward)
            {
                return;
            }

            // The key is written after a successful add, so the retriever will not offer the page
            // again.
            registryService.WriteToApplicationKey(RegistryKeyHelper.FirewallPageShown, 1);
            hasNavigatedForward = true;
        }

        /// <summary>
        /// Adds a firewall exception for the cloud bridge.
        /// </summary>
        private bool TryAddFirewallExceptionForCloudBridge()
        {
            var result = initialSetupService.Run();
            // Only NotElevated blocks navigation and shows the admin message. Every other result
            // counts as success.
            if (result == InitialSetupResult.NotElevated)
            {
                ShowMustRunAsAdminMessage = true;
                return false;
            }

            ShowMustRunAsAdminMessage = false;
            return true;
        }
    }
}
