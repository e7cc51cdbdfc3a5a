/*
 * Drives the site selection page. On entry it refreshes the site list, fills Sites in name order,
 * and selects the last used site, logging in automatically when allowed, or else the first site.
 * It then finishes any pending switch left by logout. Log-ins run through LoginCommand, which the
 * Enter key also fires, and each attempt is numbered so only the latest one updates the page.
 * After the list is filled, it follows SiteUpdated notifications to add, remove or re-sort sites.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.NorraRia.Session;
using CameraCompanion.Common;
using CameraCompanion.Sites.CreateSite;
using Common.Extensions;
using Common.Help;
using Common.KeyboardManagement;
using Common.Mediating;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.Properties;
using CameraCompanion.SignOut;
using CameraCompanion.UI;
using CameraCompanion.Wizard;

namespace CameraCompanion.Sites.LogIn.Private
{
    internal class SitesViewModel : ViewModelBase, ISitesViewModel
    {
        /// <summary>
        /// Invoked after a successful log-in to move on to the workspaces.
        /// </summary>
        private readonly Action showLiveViewWorkspaceAction;
        private readonly ISiteService siteService;
        private readonly ILogInService logInService;
        private readonly Func<IKeyboardListener> keyboardListenerProvider;
        private readonly ILogOutService logOutService;
        private readonly IPreviouslyUsedSiteService previouslyUsedSiteService;
        private readonly IAutoEnterSiteService autoEnterSiteService;
        private readonly IViewService viewService;
        private readonly ISessionValidator sessionValidator;
        private readonly ISignOutHelper signOutHelper;
        private readonly IWizardService wizardService;
        private readonly ICreateSiteEventService createSiteEventService;
        private readonly IMediator mediator;
        /// <summary>
        /// Serializes inserts into Sites, so the initial fill and an Added notification cannot both
        /// insert the same site.
        /// </summary>
        private readonly object addSiteLock = new object();
        /// <summary>
        /// Created in EnterAsync. It is replaced at each log-in after the previous one is canceled
        /// and disposed.
        /// </summary>
        private CancellationTokenSource logInCts;
        /// <summary>
        /// Counts log-in attempts. A finished attempt updates the page only if no newer attempt has
        /// started.
        /// </summary>
        private int logInAttempt;
        /// <summary>
        /// SiteUpdated subscription, made only once the list has been filled or shown as empty.
        /// </summary>
        private IDisposable subscription;
        private IKeyboardListener keyboardListener;
        private IDisposable keyboardSubscription;

        public SitesViewModel(
            Action showWorkspacesAction,
            ISiteService siteService,
            ILogInService logInService,
            Func<IKeyboardListener> keyboardListenerProvider,
            IDispatcherService dispatcherService,
            ILogOutService logOutService,
            IPreviouslyUsedSiteService previouslyUsedSiteService,
            IAutoEnterSiteService autoEnterSiteService,
            IViewService viewService,
            ISessionValidator sessionValidator,
            ISignOutHelper signOutHelper,
            IWizardService wizardService,
            ICreateSiteEventService createSiteEventService,
            IMediator mediator)
        {
            this.siteService = siteService;
            this.logInService = logInService;
            this.keyboardListenerProvider = keyboardListenerProvider;
            this.logOutService = logOutService;
            this.previouslyUsedSiteService = previouslyUsedSiteService;
            this.autoEnterSiteService = autoEnterSiteService;
            this.viewService = viewService;
            this.sessionValidator = sessionValidator;
            this.signOutHelper = signOutHelper;
            this.wizardService = wizardService;
            this.createSiteEventService = createSiteEventService;
            this.mediator = mediator;

            // The create-site wizard can be opened only while no log-in is running.
            ShowWizardCommand = new RelayCommand(this.ExecuteShowCreateSiteWizard, this.CanShowWizard);

            this.showLiveViewWorkspaceAction = showWorkspacesAction;
            this.Sites = new ConcurrentObservableCollection<SiteViewModel>(dispatcherService);

            this.LoginCommand = new RelayCommandAsync(this.LogInAsync);
            this.CancelCommand = new RelayCommand(this.Cancel);
        }

        public HelpId HelpId => HelpId.ConnectingToSites;
        
        public IAsyncCommand LoginCommand { get; }
        
        public ICommand CancelCommand { get; }

        public ICommand ShowWizardCommand { get; }

        public bool HasLoginError
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IsLoggingIn
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public MessageType ErrorMessageType
        {
            get => this.Get<MessageType>();
            set => this.Set(value);
        }

        public string ErrorMessage
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public SiteViewModel SelectedSite
        {
            get => this.Get<SiteViewModel>();
            set => this.Set(value);
        }

        public bool SitesListPopulated
        {
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        public ConcurrentObservableCollection<SiteViewModel> Sites { get; }

        public override void OnLoaded()
        {
            keyboardListener = keyboardListenerProvider();
            // While the page is loaded, each Enter key press runs the log-in for the selected
            // site. The listener and subscription are disposed on unload.
            keyboardSubscription = keyboardListener.KeyDownObservable.Where(System.Windows.Input.Key.Enter)
                                                   .Subscribe(e =>
                                                              {
                                                                  LoginCommand.Execute(null);
                                                              });

            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            keyboardSubscription.Dispose();
            keyboardListener.Dispose();

            base.OnUnloaded();
        }

        public void Enter()
        {
        }

        public async Task EnterAsync(CancellationToken ct)
        {
            // Clears the list, flag and error before the refresh, so stale sites and messages are
            // not shown while it runs.
            SitesListPopulated = false;
            logInCts = new CancellationTokenSource();
            Sites.Clear();
            OnPropertyChanged(nameof(Sites));
            HasLoginError = false;
            var sitesRefreshed = await siteService.RefreshSitesAsync();
            // On a failed refresh the page shows either a no-sites message or signs out. Selection
            // and the site switch are skipped.
            if (!sitesRefreshed)
            {
                await this.HandleFailedRefreshSitesAsync();
                return;
            }

            // Each site is inserted at its sorted place, so the list is ordered by name once the
            // loop ends.
            lock (addSiteLock)
            {
                foreach (var site in siteService.Sites)
                {
                    AddSorted(Sites, new SiteViewModel(site));
                }

                OnPropertyChanged(nameof(Sites));
            }

            // EnteringSite and EnteredSite bracket the automatic selection, log-in and site
            // switch.
            mediator.NotifyNewData(new EnterSiteNotification(EnterSiteState.EnteringSite));
            await SetSelectedSiteAndLogInAsync();
            // Runs after any automatic log-in. A pending switch from logout then logs in as a
            // newer attempt, which supersedes the earlier one.
            await SwitchToSiteAsync();
            mediator.NotifyNewData(new EnterSiteNotification(EnterSiteState.EnteredSite));
        }

        public void Leave()
        {
        }

        public Task LeaveAsync(CancellationToken ct)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Each member is null-checked because OnLoaded or EnterAsync may never have run.
        /// </summary>
        public void Dispose()
        {
            keyboardSubscription?.Dispose();
            keyboardListener?.Dispose();
            subscription?.Dispose();
            logInCts?.Dispose();
        }

        private void ExecuteShowCreateSiteWizard()
        {
            // Only an explicit true result raises the create-site event. A false or null result
            // does nothing.
            var wizardResult = wizardService.OpenWizard(WizardType.CreateSite);

            if (wizardResult == true)
            {
                createSiteEventService.InvokeEvent();
            }
        }

        private void OnSiteUpdated(SiteUpdatedNotification notification)
        {
            switch (notification.EventType)
            {
                case SiteUpdatedAction.Added:
                    lock (addSiteLock)
                    {
                        // A site already present, for example from the initial fill, is skipped.
                        // This break leaves the switch, so no selection or change notice follows.
                        var siteExists = Sites.Any(x => x.Id == notification.Site.Id);
                        if (siteExists)
                        {
                            break;
                        }

                        var siteViewModel = new SiteViewModel(notification.Site);
                        AddSorted(Sites, siteViewModel);
                    }

                    // First site added, select it
                    if (Sites.Count == 1)
                    {
                        SelectedSite = Sites.Single();
                    }

                    OnPropertyChanged(nameof(Sites));

                    break;
                case SiteUpdatedAction.Removed:
                case SiteUpdatedAction.RemotelyRemoved:
                    // The Added check keeps ids unique, so at most one match is expected.
                    var viewModelToRemove = Sites.SingleOrDefault(s => s.Id == notification.Site.Id);
                    if (viewModelToRemove == null)
                    {
                        break;
                    }

                    Sites.Remove(viewModelToRemove);
                    OnPropertyChanged(nameof(Sites));

                    break;
                case SiteUpdatedAction.Renamed:
                    // A rename is done as remove and re-insert, because AddSorted only places new
                    // items. The new wrapper carries the renamed Site.
                    var viewModelThatNeedsToBeMoved = Sites.SingleOrDefault(s => s.Id == notification.Site.Id);
                    if (viewModelThatNeedsToBeMoved == null)
                    {
                        break;
                    }

                    Sites.Remove(viewModelThatNeedsToBeMoved);

                    var newSiteViewModel = new SiteViewModel(notification.Site);
                    AddSorted(Sites, newSiteViewModel);
                    OnPropertyChanged(nameof(Sites));
                    break;
            }
        }

        private void Cancel()
        {
            // Cancels the token passed to the running log-in, which LogInService then reports as
            // Canceled.
            logInCts.Cancel();
        }

        private async Task LogInAsync()
        {
            // With no selection nothing happens: no attempt number is used and no state changes.
            var site = SelectedSite?.Site;

            if (site == null)
            {
                return;
            }

            // Example: attempt 1 is waiting when Enter starts attempt 2, and the Cancel below
            // cancels attempt 1. Attempt 1 returns Canceled, but since 1 is not 2 its result and
            // the IsLoggingIn reset are skipped, leaving attempt 2 in charge of the page.
            var attempt = ++logInAttempt;
            IsLoggingIn = true;
            mediator.NotifyNewData(new EnterSiteNotification(EnterSiteState.EnteringSite));
            HasLoginError = false;

            try
            {
                // Cancels the previous attempt before its token source is disposed and replaced.
                Cancel();
                logInCts.Dispose();
                logInCts = new CancellationTokenSource();

                // If SetCurrentSite rejects the site, the attempt ends with no message. The
                // finally block still clears IsLoggingIn.
                var validSite = siteService.SetCurrentSite(site);
                if (!validSite)
                {
                    return;
                }

                var result = await logInService.LogInAsync(site, logInCts.Token);
                if (attempt == logInAttempt)
                {
                    HandleLogInResult(result);
                }
            }
            finally
            {
                // Only the latest attempt clears the busy flag and sends EnteredSite. An older
                // attempt that finishes late cannot hide a newer one still running.
                if (attempt == logInAttempt)
                {
                    IsLoggingIn = false;
                    mediator.NotifyNewData(new EnterSiteNotification(EnterSiteState.EnteredSite));
                }
            }
        }

        /// <summary>
        /// Ok moves to the workspaces. Canceled and Failed both clear the current site and show a
        /// message, Canceled as information and Failed as an error.
        /// </summary>
        private void HandleLogInResult(LogInResult result)
        {
            switch (result)
            {
                case LogInResult.Ok:
                    showLiveViewWorkspaceAction();
                    break;

                case LogInResult.Canceled:
                    siteService.SetCurrentSite(null);
                    ErrorMessage = Resources.LogIn_ConnectionCanceled;
                    ErrorMessageType = MessageType.Information;
                    HasLoginError = true;
                    break;

                case LogInResult.Failed:
                    siteService.SetCurrentSite(null);
                    ErrorMessage = Resources.SitesViewModel_FailedToContactServerMessage;
                    ErrorMessageType = MessageType.Error;
                    HasLoginError = true;
                    break;
                default:
                    Log.Warn($"No handler for login result {result}!");
                    break;
            }
        }

        private bool CanShowWizard() => !IsLoggingIn;

        private async Task SetSelectedSiteAndLogInAsync()
        {
            // The previous site is used only if it is still in the refreshed list. Otherwise the
            // first site is selected, or null for an empty list.
            if (previouslyUsedSiteService.TryGetSiteId(out var previousSiteId) && Sites.Any(site => site.Id == previousSiteId))
            {
                SelectedSite = Sites.First(site => site.Id == previousSiteId);
                // The auto-entry is awaited, so the list is marked populated and the subscription
                // made only after that log-in finishes.
                if (autoEnterSiteService.ShouldAutoEnter(SelectedSite.Id))
                {
                    await LogInAsync();
                }
            }
            else
            {
                SelectedSite = Sites.FirstOrDefault();
            }

            SitesListPopulated = true;
            subscription = siteService.SiteUpdated.Subscribe(this.OnSiteUpdated);
        }

        private async Task SwitchToSiteAsync()
        {
            if (logOutService.SwitchingToSite != null)
            {
                // The target is entered only if it is still in the service's site list. The
                // pending switch is cleared either way, so it runs once.
                if (siteService.Sites.Any(site => site.Id == logOutService.SwitchingToSite.Id))
                {
                    siteService.SetCurrentSite(logOutService.SwitchingToSite);
                    SelectedSite = Sites.FirstOrDefault(s => s.Id == logOutService.SwitchingToSite.Id);
                    await LogInAsync().ConfigureAwait(false);
                }

                logOutService.SwitchingToSite = null;
            }
        }

        private async Task HandleFailedRefreshSitesAsync()
        {
            // A failed refresh with a valid session is treated as having no sites. The message is
            // shown and updates are still followed, so a site created later appears. An invalid
            // session leads to sign-out instead.
            var sessionValidationResult = await sessionValidator.ValidateAsync(CancellationToken.None);
            if (sessionValidationResult == SessionValidationResult.Valid)
            {
                ShowNoSitesError();
                SitesListPopulated = true;
                subscription = siteService.SiteUpdated.Subscribe(OnSiteUpdated);
            }
            else
            {
                await ShowInvalidSessionErrorAndSignOutAsync();
            }
        }

        private void ShowNoSitesError()
        {
            viewService.ShowMessageBox(
                this,
                Resources.SiteViewModel_NoSites_Error,
                Resources.SomethingWentWrong_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.Information);
        }

        private async Task ShowInvalidSessionErrorAndSignOutAsync()
        {
            viewService.ShowMessageBox(
                this,
                Resources.SiteViewModel_InvalidSession_Error,
                Resources.SomethingWentWrong_Caption,
                MessageBoxButton.OK,
                MessageBoxImage.Information);

            Log.Info("Invalid Session - Sign Out and Show Sign In Page");
            await signOutHelper.SignOutAndShowSignInPageAsync();
        }

        /// <summary>
        /// Inserts before the first item whose name sorts after the new one; if none does, appends.
        /// Example: with Alpha and Delta, adding Charlie finds Delta at index 1 and gives Alpha,
        /// Charlie, Delta, while adding Echo is appended.
        /// </summary>
        private static void AddSorted(IConcurrentObservableCollection<SiteViewModel> collection, SiteViewModel siteViewModel)
        {
            // Ordinal comparison makes case matter, so "Zeta" sorts before "alpha". A name equal
            // to an existing one goes after it, since only strictly greater names match.
            var collectionViewModel = collection.FirstOrDefault(s => string.Compare(siteViewModel.Name, s.Name, StringComparison.Ordinal) < 0);
            var index = collection.IndexOf(collectionViewModel);

            if (index >= 0)
            {
                collection.Insert(index, siteViewModel);
            }
            else
            {
                collection.Add(siteViewModel);
            }
        }
    }
}
