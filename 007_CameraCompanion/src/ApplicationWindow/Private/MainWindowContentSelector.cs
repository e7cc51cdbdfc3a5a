/*
 * Decides which screen fills the main window and switches between screens. StartAsync runs the
 * initial setup wizard when needed and then shows an initialize control. That control's callback
 * leads either to sign-in or to the offline page. Each screen's view model comes from an injected
 * factory, which is given the callbacks that lead to the next screen: sites, live view workspace,
 * no-contact page or offline restart. Every switch goes through SetAndNotifyCurrentContentAsync,
 * which serializes switches with an async lock, chains each one onto the previous switch's
 * background work, and publishes the new content on ContentChanged.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;

using CameraCompanion.ApplicationStartup.InitialSetupWizard;
using CameraCompanion.ApplicationUtilities;
using CameraCompanion.ApplicationWindow.WhatsNew;
using CameraCompanion.ApplicationWindow.Workspace;
using CameraCompanion.ConnectSignIn;
using CameraCompanion.OfflineMode;
using CameraCompanion.OfflineMode.OfflineTelemetry;
using CameraCompanion.Session;
using CameraCompanion.Sites.CreateSite;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Sites.LogIn.Private;
using CameraCompanion.SetupWizard.Service;
using CameraCompanion.Wizard;

using NuGet;

using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace CameraCompanion.ApplicationWindow.Private
{
    [SingleInstance]
    internal class MainWindowContentSelector : IMainWindowContentSelector
    {
        /// <summary>
        /// Cancelled by Dispose. SetAndNotifyCurrentContentAsync checks it to refuse further
        /// switches, and it is passed to the asynchronous leave and enter work.
        /// </summary>
        private readonly CancellationTokenSource switchTaskCts = new CancellationTokenSource();

        /// <summary>
        /// Serializes SetAndNotifyCurrentContentAsync, so the Leave, Enter and CurrentContent
        /// updates of two switches never interleave.
        /// </summary>
        private readonly AsyncLock switchContentAsyncLock = new AsyncLock();
        private readonly IInitialSetupWizardCheckerService initialSetupWizardCheckerService;
        private readonly Func<Action, ISitesViewModel> sitesViewModelProvider;
        private readonly Func<Action, IInitializeControlViewModel> initializeControlProvider;
        private readonly Func<SignInExecuteActions, ISignInControlViewModel> signInControlProvider;
        private readonly Func<WorkspaceContent, IWorkspaceContainerControlViewModel> workspaceContainerControlProvider;
        private readonly Func<EnterOfflineSiteParameter, IEnterOfflineSiteViewModel> offlineModeViewModelProvider;
        private readonly Func<NoContactViewModelParameters, INoContactViewModel> noContactViewModelProvider;
        private readonly IWizardService wizardService;
        private readonly IApplicationRestartService applicationRestartService;
        private readonly IOfflineState offlineState;
        private readonly ISiteSessionService siteSessionService;
        private readonly IOfflineTelemetryService offlineTelemetryService;
        private readonly IWorkspacePublisher workspacePublisher;
        private readonly INavigationControlViewModel navigationControlViewModel;
        private readonly IWhatsNewService whatsNewService;
        private readonly IViewService viewService;
        private readonly Func<WhatsNewPage, IWhatsNewDialogViewModel> whatsNewDialogViewModelProvider;
        /// <summary>
        /// Backs ContentChanged; each completed switch pushes its new content here.
        /// </summary>
        private readonly Subject<IMainWindowContent> subject = new Subject<IMainWindowContent>();
        private readonly ICreateSiteEventService createSiteEventService;
        private readonly IUsedPasswordsLookupService usedPasswordsLookupService;

        /// <summary>
        /// Set by StartAsync. It is false when the initial setup wizard ran, so the first What's
        /// New check records the features as shown instead of displaying them.
        /// </summary>
        private bool showWhatsNew;

        /// <summary>
        /// Background leave/enter work of the most recent switch. It starts completed so the first
        /// switch has nothing to wait for.
        /// </summary>
        private Task switchTask = Task.CompletedTask;

        public MainWindowContentSelector(
            IInitialSetupWizardCheckerService initialSetupWizardCheckerService,
            Func<Action, ISitesViewModel> sitesViewModelProvider,
            Func<Action, IInitializeControlViewModel> initializeControlProvider,
            Func<SignInExecuteActions, ISignInControlViewModel> signInControlProvider,
            Func<WorkspaceContent, IWorkspaceContainerControlViewModel> workspaceContainerControlProvider,
            Func<NoContactViewModelParameters, INoContactViewModel> noContactViewModelProvider,
            IWizardService wizardService,
            Func<EnterOfflineSiteParameter, IEnterOfflineSiteViewModel> offlineModeViewModelProvider,
            IApplicationRestartService applicationRestartService,
            IOfflineState offlineState,
            ISiteSessionService siteSessionService,
            IOfflineTelemetryService offlineTelemetryService,
            IWhatsNewService whatsNewService,
            IViewService viewService,
            Func<WhatsNewPage, IWhatsNewDialogViewModel> whatsNewDialogViewModelProvider,
            IWorkspacePublisher workspacePublisher,
            INavigationControlViewModel navigationControlViewModel,
            ICreateSiteEventService createSiteEventService,
            IUsedPasswordsLookupService usedPasswordsLookupService)
        {
            this.initialSetupWizardCheckerService = initialSetupWizardCheckerService;
            this.sitesViewModelProvider = sitesViewModelProvider;
            this.initializeControlProvider = initializeControlProvider;
            this.noContactViewModelProvider = noContactViewModelProvider;
            this.wizardService = wizardService;
            this.offlineModeViewModelProvider = offlineModeViewModelProvider;
            this.applicationRestartService = applicationRestartService;
            this.offlineState = offlineState;
            this.siteSessionService = siteSessionService;
            this.offlineTelemetryService = offlineTelemetryService;
            this.whatsNewService = whatsNewService;
            this.viewService = viewService;
            this.workspacePublisher = workspacePublisher;
            this.navigationControlViewModel = navigationControlViewModel;
            this.createSiteEventService = createSiteEventService;
            this.usedPasswordsLookupService = usedPasswordsLookupService;
            this.whatsNewDialogViewModelProvider = whatsNewDialogViewModelProvider;
            this.signInControlProvider = signInControlProvider;
            this.workspaceContainerControlProvider = workspaceContainerControlProvider;

            // A do-nothing placeholder, so the first switch can call Leave, LeaveAsync and Dispose
            // on the previous content without a null check.
            CurrentContent = new NullWindowsContent();
            SetUpEventForCreateSite();
        }

        public IMainWindowContent CurrentContent
        {
            get;
            private set;
        }

        /// <summary>
        /// Subscribers see only switches made after they subscribe, because a plain Subject does
        /// not replay CurrentContent.
        /// </summary>
        public IObservable<IMainWindowContent> ContentChanged => subject;

        public async Task StartAsync()
        {
            if (initialSetupWizardCheckerService.ShouldShowInitialSetupWizard())
            {
                showWhatsNew = false;
                // Waits until the main window is active before opening the wizard. Any result
                // other than true closes the main window.
                bool? wizardIsSuccessful = await ShowInitialSetupWizardAsync();

                if (wizardIsSuccessful != true)
                {
                    Log.Info("Did not complete the initial startup wizard, closing Companion.");
                    Application.Current.MainWindow?.Close();
                }

                ShowInitialControl();
            }
            else
            {
                showWhatsNew = true;
                ShowInitialControl();
            }
        }

        public async Task ShowSignInPageAsync()
        {
            // In offline mode the offline page replaces sign-in. Otherwise the sign-in view model
            // receives ShowSites and ShowNoInternetAccess as its next steps.
            if (offlineState.IsOfflineMode)
            {
                Log.Info("Show offline sign in page");
                ShowOfflineMode();
            }
            else
            {
                Log.Info("Show sign in page");
                var signInControlViewModel = signInControlProvider(new SignInExecuteActions(ShowSites, ShowNoInternetAccess));
                await SetAndNotifyCurrentContentAsync(signInControlViewModel);
            }
        }

        public async Task SetAndNotifyCurrentContentAsync(IMainWindowContent newContent)
        {
            // The lock wait is given the disposal token. The check below returns without switching
            // once Dispose has cancelled that token.
            using (await switchContentAsyncLock.LockAsync(switchTaskCts.Token))
            {
                if (switchTaskCts.IsCancellationRequested)
                {
                    return;
                }

                // Order matters here. The old content's synchronous Leave runs first, and then the
                // previous switch's background work must finish. This keeps the asynchronous work
                // of consecutive switches from overlapping.
                CurrentContent.Leave();

                await switchTask;
                
                // Not awaited. The old content's LeaveAsync and the new content's EnterAsync run
                // in the background, and their faults are handed to FailOnFaulted.
                switchTask = SwitchContentAsync(CurrentContent, newContent, switchTaskCts.Token);
                switchTask.FailOnFaulted();

                // The new content's synchronous Enter runs before it becomes current and is
                // published, while its EnterAsync may still be running.
                newContent.Enter();

                CurrentContent = newContent;
                subject.OnNext(newContent);
            }
        }

        public async Task RestartInOfflineModeAsync()
        {
            // The offline restart is recorded first. If the app is already offline, only the
            // offline page is shown. Inside a site session it restarts with --offline and
            // --autoEnterSite; otherwise it restarts with --offline alone.
            await offlineTelemetryService.SaveRestartOfflineAsync();

            if (offlineState.IsOfflineMode)
            {
                ShowOfflineMode();
            }
            else if (siteSessionService.InSession)
            {
                await applicationRestartService.RestartApplicationAsync(new[] { "--offline", "--autoEnterSite" });
            }
            else
            {
                await applicationRestartService.RestartApplicationAsync(new[] { "--offline" });
            }
        }

        public void Dispose()
        {
            // The subject is disposed first so nothing more is published. Cancelling the token
            // then stops queued switches and reaches the running leave/enter work, which is waited
            // on before the task and token source are released.
            subject.Dispose();
            switchTaskCts.Cancel();
            switchTask.Wait();
            switchTask.Dispose();
            switchTaskCts.Dispose();
        }

        private void ShowSignInPage()
        {
            // Synchronous wrapper, so sign-in can be passed as a plain Action callback to the
            // initialize and no-contact views.
            ShowSignInPageAsync().FailOnFaulted();
        }

        private void ShowOfflineMode()
        {
            Log.Info("Show offline mode page");
            // Entering an offline site leads straight to the live view workspace.
            var offlineModeViewModel = offlineModeViewModelProvider(new EnterOfflineSiteParameter(ShowLiveViewWorkspace));
            SetAndNotifyCurrentContentAsync(offlineModeViewModel).FailOnFaulted();
        }

        private void ShowLiveViewWorkspace()
        {
            Log.Info("Show workspace with live view workspace selected");
            IWorkspaceContainerControlViewModel liveViewModel = workspaceContainerControlProvider(WorkspaceContent.LiveView);
            // The switch is started but not awaited, so ChangeWorkspace may run before the
            // workspace container has become CurrentContent.
            SetAndNotifyCurrentContentAsync(liveViewModel).FailOnFaulted();
            workspacePublisher.ChangeWorkspace(navigationControlViewModel.LiveView);
        }

        private void ShowNoInternetAccess()
        {
            Log.Info("Show unable to access NorraRia view.");
            // From the no-contact page the user can either go back to sign-in or restart in
            // offline mode.
            var noContactViewModel = noContactViewModelProvider(new NoContactViewModelParameters(ShowSignInPage, RestartInOfflineModeAsync));
            SetAndNotifyCurrentContentAsync(noContactViewModel).FailOnFaulted();
        }

        private void ShowSites()
        {
            // The What's New check runs before the sites page is shown; any dialog it opens runs
            // on a background task.
            ShowWhatsNewDialog();

            Log.Info("Show sites page");
            ISitesViewModel sitesViewModel = sitesViewModelProvider(ShowLiveViewWorkspace);
            SetAndNotifyCurrentContentAsync(sitesViewModel).FailOnFaulted();
        }

        private async Task<bool?> ShowInitialSetupWizardAsync()
        {
            // Polls every 100 ms while there is no main window or it is not active, so the wizard
            // opens over an active window.
            while (!(Application.Current.MainWindow?.IsActive ?? false))
            {
                await Task.Delay(100);
            }

            return wizardService.OpenWizard(WizardType.InitialSetup);
        }

        private void ShowInitialControl()
        {
            // The initialize control's callback leads to the offline page in offline mode and to
            // sign-in otherwise.
            IMainWindowContent initializeControlViewModel = offlineState.IsOfflineMode
                ? initializeControlProvider(ShowOfflineMode)
                : initializeControlProvider(ShowSignInPage);
            SetAndNotifyCurrentContentAsync(initializeControlViewModel).FailOnFaulted();
        }

        private static async Task SwitchContentAsync(IMainWindowContent previousContent, IMainWindowContent newContent, CancellationToken ct)
        {
            // The old content's leave and the new content's enter run concurrently. The old
            // content is disposed only after both have completed.
            await Task.WhenAll(previousContent.LeaveAsync(ct), newContent.EnterAsync(ct));
            previousContent.Dispose();
        }

        private void ShowWhatsNewDialog()
        {
            var featuresToShow = whatsNewService.GetFeaturesToShow(false);

            // Without showWhatsNew, the current features are recorded as shown without any
            // display. With it, an empty feature list means no dialog.
            if (!showWhatsNew)
            {
                whatsNewService.UpdateShownFeatures(featuresToShow);
                return;
            }

            if (featuresToShow.Features.IsEmpty())
            {
                return;
            }

            // The dialog is opened from a thread-pool task instead of the calling thread, and its
            // result is not awaited.
            Task.Run(() => viewService.ShowDialog<WhatsNewDialog>(whatsNewDialogViewModelProvider.Invoke(featuresToShow)));
        }

        private void SetUpEventForCreateSite()
        {
            // Hooked up from the constructor, so a site created anywhere moves the window to that
            // site's live view.
            createSiteEventService.SiteCreated += OnSiteCreated;
        }

        private void OnSiteCreated(object sender, EventArgs e)
        {
            // Event handlers return void, so the async work is started here and its faults go to
            // FailOnFaulted.
            GoToNewlyCreatedSiteAsync().FailOnFaulted();
        }

        private async Task GoToNewlyCreatedSiteAsync()
        {
            // The workspace switch is awaited before the session is started and refreshed.
            await SetAndNotifyCurrentContentAsync(workspaceContainerControlProvider(WorkspaceContent.LiveView));

            // These calls will open up a session onto the site we're in
            // This will prevent having to log in once again
            siteSessionService.StartSession(UserAccessLevel.Administrator, Enumerable.Empty<StartSessionDevice>(), CancellationToken.None);
            await siteSessionService.RefreshAsync(CancellationToken.None);

            // Runs last, after the session has been started and refreshed.
            usedPasswordsLookupService.Clear();
        }

        /// <summary>
        /// Placeholder content, used only as the first CurrentContent; every member does nothing.
        /// </summary>
        private class NullWindowsContent : IMainWindowContent
        {
            public global::Common.Help.HelpId HelpId => global::Common.Help.HelpId.None;

            public void Dispose()
            {
            }

            public void Enter()
            {
            }

            public Task EnterAsync(CancellationToken ct)
            {
                return Task.CompletedTask;
            }

            public void Leave()
            {
            }

            public Task LeaveAsync(CancellationToken ct)
            {
                return Task.CompletedTask;
            }
        }
    }
}
