/*
 * Drives the screen for entering a cached offline site. EnterAsync loads the cached sites, lists
 * them sorted by name, preselects the previously used site or the first one, and may enter it
 * automatically. EnterSelectedSiteAsync checks access for the selected site, then either starts an
 * offline session and runs the caller's enter action or shows an error message. A single async
 * lock serializes loading, entering and leaving, while CancelLogin works outside that lock through
 * a shared token source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.OfflineMode.OfflineTelemetry;
using CameraCompanion.OfflineMode.Private.OfflineSites.Model;
using CameraCompanion.OfflineMode.Private.Access;
using CameraCompanion.OfflineMode.Private.OfflineSites;
using CameraCompanion.Properties;
using CameraCompanion.Sites;
using CameraCompanion.Sites.LogIn;
using Common.Help;
using Microsoft.Expression.Interactivity.Core;

namespace CameraCompanion.OfflineMode.Private
{
    internal class EnterOfflineSiteViewModel : ViewModelBase, IEnterOfflineSiteViewModel
    {
        private readonly EnterOfflineSiteParameter parameters;
        private readonly IOfflineSiteCache offlineSiteCache;
        private readonly IOfflineAccessService offlineAccessService;
        private readonly IStartOfflineModeSessionService startOfflineModeSessionService;
        private readonly IPreviouslyUsedSiteService previouslyUsedSiteService;
        private readonly IAutoEnterSiteService autoEnterSiteService;
        private readonly IOfflineTelemetryService offlineTelemetryService;

        /// <summary>
        /// Model objects kept alongside the Sites view models, so that entering can look up the
        /// full OfflineSite by id.
        /// </summary>
        private readonly List<OfflineSite> offlineSites = new List<OfflineSite>();
        private readonly AsyncLock viewModelLoadedLock = new AsyncLock();
        /// <summary>
        /// Created for each login attempt; CancelLogin and LeaveAsync dispose it and set it to
        /// null.
        /// </summary>
        private CancellationTokenSource loginCancellationTokenSource;

        public EnterOfflineSiteViewModel(
            EnterOfflineSiteParameter parameters,
            IOfflineSiteCache offlineSiteCache,
            IOfflineAccessService offlineAccessService,
            IStartOfflineModeSessionService startOfflineModeSessionService,
            IPreviouslyUsedSiteService previouslyUsedSiteService,
            IDispatcherService dispatcherService,
            IAutoEnterSiteService autoEnterSiteService,
            IOfflineTelemetryService offlineTelemetryService)
        {
            Parameter.RequiresNotNull(parameters);

            this.parameters = parameters;
            this.offlineSiteCache = offlineSiteCache;
            this.offlineAccessService = offlineAccessService;
            this.startOfflineModeSessionService = startOfflineModeSessionService;
            this.previouslyUsedSiteService = previouslyUsedSiteService;
            this.autoEnterSiteService = autoEnterSiteService;
            this.offlineTelemetryService = offlineTelemetryService;
            Sites = new ConcurrentObservableCollection<OfflineSiteViewModel>(dispatcherService);
            EnterCommand = new AsyncCommand(EnterSelectedSiteAsync);
            CancelCommand = new ActionCommand(CancelLogin);
        }

        public HelpId HelpId => HelpId.EnterOfflineSiteView;

        public ConcurrentObservableCollection<OfflineSiteViewModel> Sites { get; }

        public OfflineSiteViewModel SelectedSite
        {
            get => Get<OfflineSiteViewModel>();
            set => Set(value);
        }

        public IAsyncCommand EnterCommand { get; }

        public ICommand CancelCommand { get; }

        public string ErrorMessage
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Does nothing; loading is done in EnterAsync.
        /// </summary>
        public void Enter()
        {
        }

        public async Task EnterAsync(CancellationToken ct)
        {
            // The lock ignores the incoming token, so a load waits for any running login to finish
            // before it replaces the site lists.
            using (await viewModelLoadedLock.LockAsync(CancellationToken.None))
            {
                offlineSites.Clear();
                offlineSites.AddRange(await offlineSiteCache.GetAllSitesAsync());

                Sites.Clear();
                Sites.AddRange(from site in offlineSites
                               select ToSiteViewModel(site) into site
                               orderby site.Name
                               select site);

                // Falls back to the first site, or to null when the cache is empty, when no
                // previous site is stored or it is no longer cached. Example: sites named Beta and
                // Alpha with no stored id leave Alpha selected.
                if (!previouslyUsedSiteService.TryGetSiteId(out var previousSiteId) || !Sites.Any(site => site.Id == previousSiteId))
                {
                    SelectedSite = Sites.FirstOrDefault();
                    // This return leaves the whole method, so automatic entry is considered only
                    // when the previously used site was found.
                    return;
                }

                SelectedSite = Sites.FirstOrDefault(site => site.Id == previousSiteId);
            }

            if (autoEnterSiteService.ShouldAutoEnter(SelectedSite?.Id))
            {
                // Started after the using block has released the lock, because
                // EnterSelectedSiteAsync acquires the same lock; it is not awaited, so EnterAsync
                // returns before entry finishes.
                EnterSelectedSiteAsync().FailOnFaulted();
            }
        }

        public void Leave()
        {
        }

        public async Task LeaveAsync(CancellationToken ct)
        {
            using (await viewModelLoadedLock.LockAsync(CancellationToken.None))
            {
                // Disposes without cancelling, and because it runs under the lock, it waits for a
                // running login to end first.
                loginCancellationTokenSource?.Dispose();
                loginCancellationTokenSource = null;
            }
        }

        public void Dispose()
        {
            loginCancellationTokenSource?.Dispose();
        }

        /// <summary>
        /// Runs without taking the lock, which lets it cancel the token of a login that currently
        /// holds the lock.
        /// </summary>
        private void CancelLogin()
        {
            Log.Info("ControlEvent - Cancel login");
            loginCancellationTokenSource?.Cancel();
            loginCancellationTokenSource?.Dispose();
            loginCancellationTokenSource = null;
        }

        private async Task EnterSelectedSiteAsync()
        {
            Log.Info($"ControlEvent - Login");
            ErrorMessage = null;
            if (SelectedSite == null)
            {
                Log.Warn("No site selected.");
                return;
            }

            using (await viewModelLoadedLock.LockAsync(CancellationToken.None))
            {
                var selectedSiteId = SelectedSite.Id;
                // Single throws if no cached site, or more than one, has the selected id.
                OfflineSite offlineSite = offlineSites.Single(s => s.Id == selectedSiteId);

                // A fresh source for each attempt, so a cancel from an earlier attempt does not
                // affect this one.
                loginCancellationTokenSource = new CancellationTokenSource();
                var loginToken = loginCancellationTokenSource.Token;
                try
                {
                    var result = await offlineAccessService.CheckSiteAccessibilityAsync(offlineSite, loginToken);
                    switch (result)
                    {
                        case SiteAccessibility.Accessible:
                            // The session is started before the caller's enter action runs, and
                            // telemetry is saved only after both succeed.
                            await startOfflineModeSessionService.StartAsync(offlineSite, loginToken);
                            parameters.EnterSiteAction();
                            await offlineTelemetryService.SaveEnterOfflineSiteAsync();
                            break;
                        case SiteAccessibility.IncorrectPassword:
                            ErrorMessage = Resources.OfflineLogin_InvalidPassword;
                            break;
                        case SiteAccessibility.Inaccessible:
                            ErrorMessage = Resources.OfflineLogin_InaccessibleSite;
                            break;
                        default:
                            // Any other accessibility value throws; this escapes the catch below,
                            // which handles only TaskCanceledException.
                            throw new System.ArgumentException(nameof(result));
                    }
                }
                catch (TaskCanceledException)
                {
                    Log.Info($"Login cancelled.");
                }
            }
        }

        private static OfflineSiteViewModel ToSiteViewModel(OfflineSite offlineSite)
        {
            return new OfflineSiteViewModel(offlineSite.Name, offlineSite.Id);
        }
    }
}
