/*
 * Wizard page that shows the telemetry notice once. It is skipped when the registry already
 * records the notice as shown, and moving forward writes that record. The hasNavigatedForward flag
 * keeps the page visible if the wizard returns to it within the same instance, because after the
 * forward write the registry check alone would skip it.
 */
using System.Threading.Tasks;
using CameraCompanion.Properties;
using Common.Help;
using Common.Mediating;
using Common.OS;
using CameraCompanion.Wizard;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private.ViewModels
{
    /// <summary>
    /// Implements <see cref="ITelemetryNotificationWizardPageViewModel"/>.
    /// </summary>
    internal class TelemetryNotificationWizardPageViewModel : WizardPageBase<InitialSetupConfigurationResult>, ITelemetryNotificationWizardPageViewModel
    {
        private readonly IRegistryService registryService;
        /// <summary>
        /// Becomes true after the first forward navigation and then overrides the registry check in
        /// OnActivatedAsync.
        /// </summary>
        private bool hasNavigatedForward;

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryNotificationWizardPageViewModel"/> class.
        /// </summary>
        /// <param name="registryService">Registry service.</param>
        /// <param name="mediator">Mediator.</param>
        public TelemetryNotificationWizardPageViewModel(IRegistryService registryService, IMediator mediator)
            : base(mediator)
        {
            this.registryService = registryService;
            hasNavigatedForward = false;
        }

        /// <inheritdoc />
        // Must not use readonly string because of resource updates to VCC language
        public override string PageTitle => Resources.Diagnostics_Title;

        /// <inheritdoc />
        public override HelpId HelpId => global::Common.Help.HelpId.ParentPaths;

        /// <inheritdoc />
        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            // Without this early return, going back to this page after moving forward would find
            // the value just written and skip the page.
            if (hasNavigatedForward)
            {
                IsSkipped = false;
                return Task.CompletedTask;
            }

            // Any stored value counts as shown; only a missing key, read as null, shows the page.
            IsSkipped = registryService.ReadApplicationKey(RegistryKeyHelper.TelemetryNotificationShown) != null;
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        protected override void OnNavigateForward()
        {
            // This runs on every forward navigation, and repeated writes store the same value 1,
            // so the key stays set.
            registryService.WriteToApplicationKey(RegistryKeyHelper.TelemetryNotificationShown, 1);
            hasNavigatedForward = true;
        }
    }
}
