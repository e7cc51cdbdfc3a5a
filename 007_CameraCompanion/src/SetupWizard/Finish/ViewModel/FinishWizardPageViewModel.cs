/*
 * Drives the last setup wizard page. On activation it gets or creates the site, starts device
 * setup and then follows install notifications from the mediator until the installation it started
 * completes. Progress goes to the install-steps view model. If any device ends with an error or a
 * failure, the results view model is filled and the user finishes manually; otherwise the wizard
 * moves forward on its own. One cancellation source, cancelled in Dispose, feeds every async call
 * the page starts, and the installation id ties notifications and tracker cleanup to this run.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.Service;
using CameraCompanion.Installation;
using CameraCompanion.Sites;
using CameraCompanion.Wizard;
using Common.Help;
using Common.Mediating;

namespace CameraCompanion.SetupWizard.Finish.ViewModel
{
    internal sealed class FinishWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, IFinishWizardPageViewModel
    {
        /// <summary>
        /// Builds the status view model for an installation id, which is only known once setup has
        /// started.
        /// </summary>
        private readonly Func<Guid, IInstallationStatusViewModel> installationStatusViewModelProvider;
        private readonly IMediator mediator;
        private readonly ISetupSiteService setupSiteService;
        private readonly ISiteService siteService;
        private readonly IInstallationStatusService installationStatusService;
        private readonly ICommandManagerService commandManagerService;
        private readonly ICreateSiteService createSiteService;
        /// <summary>
        /// Mediator subscription for install notifications, created only when setup returns steps
        /// to execute.
        /// </summary>
        private IDisposable subscription;
        /// <summary>
        /// Created with the page; its token is copied into ct at activation and passed to site
        /// creation, setup and connectivity checks, so cancelling it in Dispose reaches all of
        /// them.
        /// </summary>
        private CancellationTokenSource cts = new CancellationTokenSource();
        private CancellationToken ct;
        /// <summary>
        /// Stays Guid.Empty until setup starts with steps; a non-empty value makes Dispose remove
        /// the status tracker.
        /// </summary>
        private Guid installationId;

        public FinishWizardPageViewModel(IInstallStepsViewModel installStepsViewModel,
            Func<Guid, IInstallationStatusViewModel> installationStatusViewModelProvider,
            IResultsViewModel resultsViewModel,
            IMediator mediator,
            ISetupSiteService setupSiteService,
            ICreateSiteService createSiteService,
            ISiteService siteService,
            IInstallationStatusService installationStatusService,
            ICommandManagerService commandManagerService)
            : base(mediator)
        {
            this.installationStatusViewModelProvider = installationStatusViewModelProvider;
            this.mediator = mediator;
            this.setupSiteService = setupSiteService;
            this.createSiteService = createSiteService;
            this.siteService = siteService;
            this.installationStatusService = installationStatusService;
            this.commandManagerService = commandManagerService;

            InstallStepsViewModel = installStepsViewModel;
            ResultsViewModel = resultsViewModel;
        }

        public override string PageTitle => Properties.Resources.WizardPage_Title_Finish;
        public override HelpId HelpId => HelpId.ExpressSetup_Installation;

        public IInstallStepsViewModel InstallStepsViewModel { get; }
        /// <summary>
        /// Set once the installation has started, after the page is shown, so it notifies the view.
        /// </summary>
        public IInstallationStatusViewModel InstallationStatusViewModel { get => Get<IInstallationStatusViewModel>(); private set => Set(value); }
        public IResultsViewModel ResultsViewModel { get; set; }

        public bool FailedToCreateConnectSite { get => Get<bool>(); private set => Set(value); }

        public bool CanFinishWizard { get => Get<bool>(); private set => Set(value); }

        public bool UpdatingOfflineSite { get => Get<bool>(); private set => Set(value); }

        public override bool CanNavigateToPrevious => false;

        /// <summary>
        /// Stops notification handling, cancels any work still holding ct, and removes the tracker
        /// only when an installation was started.
        /// </summary>
        public override void Dispose()
        {
            subscription?.Dispose();
            subscription = null;

            cts.Cancel();
            cts.Dispose();
            cts = null;

            if (installationId != Guid.Empty)
            {
                installationStatusService.RemoveInstallationTracker(installationId);
            }

            base.Dispose();
        }

        /// <summary>
        /// The page validates only after CanFinishWizard is set, which happens on site failure or
        /// when completion leaves devices with problems.
        /// </summary>
        protected override bool OnValidate()
        {
            return CanFinishWizard
                && base.OnValidate();
        }

        protected override async Task OnActivatedAsync(WizardDirection direction)
        {
            ct = cts.Token;
            // Closing warns while work is in progress; each early exit below turns the warning
            // off, and otherwise it stays on until HandleCompletedInstallation runs.
            WarnOnClose = true;

            var createSiteResponse = await CreateOrGetConnectSiteAsync(ConfigurationResult.SiteName, ConfigurationResult.Organization);
            // Without a site, setup never starts: the failure is flagged for the view, finishing
            // is allowed and the close warning is dropped.
            if (!createSiteResponse.TryGetResult(out var connectSite))
            {
                FailedToCreateConnectSite = true;
                CanFinishWizard = true;
                WarnOnClose = false;
                return;
            }

            var devices = ConfigurationResult.WizardDevices.ToImmutableArray();
            var setupSiteResult = setupSiteService.Start(devices, connectSite, ConfigurationResult.Password,
                ConfigurationResult.DiskEncryptionInformation, ConfigurationResult.ShouldEnableOfflineMode, ct);

            // With no steps to execute there is nothing to wait for, so the page moves straight
            // on.
            if (!setupSiteResult.StepsToExecute.Any())
            {
                NavigateForward();
                WarnOnClose = false;
                return;
            }

            InstallStepsViewModel.InitializeInstallationSteps(setupSiteResult.StepsToExecute);
            installationId = setupSiteResult.InstallationId;

            // Assigned here and not in the constructor because the id exists only now; the setter
            // notifies the view.
            InstallationStatusViewModel = installationStatusViewModelProvider(installationId);

            // Subscribed last, once the steps and installationId are set, because the handler
            // compares against installationId and advances those steps.
            subscription = mediator.DataObservable<IInstallNotification>().Subscribe(HandleInstallationProgress);
        }

        private async Task<ServiceResponse<Site>> CreateOrGetConnectSiteAsync(string siteName, string organizationName)
        {
            // A blank site name means using the current site; if there is none, the failed
            // response sends activation down the failure path.
            if (string.IsNullOrWhiteSpace(siteName))
            {
                return siteService.TryGetCurrentSite(out var currentSite)
                    ? new ServiceResponse<Site>(currentSite)
                    : ServiceResponse<Site>.FailedResponse;
            }

            // Both names are trimmed first, for example " Lab " becomes "Lab".
            return await createSiteService.CreateOrganizationAndSiteAsync(siteName.Trim(), organizationName.Trim(), ct);
        }

        private void HandleInstallationProgress(IInstallNotification notification)
        {
            // Completion and offline-mode notifications count only when their InstallationId
            // matches this run; every step-complete notification advances the step display by one.
            if (notification is InstallationProgressNotification { Progress: InstallationProgress.Completed } completed
                && installationId == completed.InstallationId)
            {
                HandleCompletedInstallation();
            }
            else if (notification is InstallationProgressNotification { Progress: InstallationProgress.SettingUpOfflineMode } offlineMode
                && installationId == offlineMode.InstallationId)
            {
                UpdatingOfflineSite = true;
            }
            else if (notification is InstallStepCompleteNotification stepComplete)
            {
                InstallStepsViewModel.AdvanceStep();
            }
        }

        private void HandleCompletedInstallation()
        {
            // The installation is over, so the close warning and the offline-mode indicator are
            // both cleared.
            WarnOnClose = false;
            UpdatingOfflineSite = false;

            // Statuses are read before the tracker for this installation is removed.
            var deviceStatuses = installationStatusService.GetDeviceStatuses(installationId);
            installationStatusService.RemoveInstallationTracker(installationId);

            // For example, with three devices where one only has HasError set, the results are
            // shown and the user must finish; with no problems, the wizard moves forward.
            if (deviceStatuses.Any(s => s.HasError || s.Failed))
            {
                ResultsViewModel.SetResults(deviceStatuses, ct);
                commandManagerService.InvalidateRequerySuggested();
                CanFinishWizard = true;
            }
            else
            {
                NavigateForward();
            }
        }
    }
}
