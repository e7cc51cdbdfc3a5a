/*
 * Backs the site analytics opt-in toggle. Loading fetches the current state from
 * ISiteAnalyticsService, and the toggle command flips that state and writes it back. Refresh and
 * toggle share asyncLock, so they run one at a time. Both take their token from one lazily created
 * CancellationTokenSource, which unloading or disposal cancels and discards; the next command
 * creates a fresh one. InitializedState tells the view whether the last fetch succeeded.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Properties;

namespace CameraCompanion.Configuration.SiteAnalytics.Private
{
    internal class SiteAnalyticsPolicyViewModel : ViewModelBase, IDisposable
    {
        private readonly ISiteAnalyticsService siteAnalyticsService;
        private readonly IErrorMessageService errorMessageService;
        private readonly AsyncLock asyncLock = new AsyncLock();
        private readonly object syncCancellation = new object();
        private CancellationTokenSource cancellationTokenSource;

        public SiteAnalyticsPolicyViewModel(
            ISiteAnalyticsService siteAnalyticsService,
            IErrorMessageService errorMessageService)
        {
            this.siteAnalyticsService = siteAnalyticsService;
            this.errorMessageService = errorMessageService;
            // Starts as Initializing, so the view shows a pending state until the first refresh
            // finishes.
            InitializedState = ViewModelInitState.Initializing;

            ToggleCommand = new AsyncCommand(ToggleSiteAnalyticsAsync);
            RefreshCommand = new AsyncCommand(RefreshAsync);
        }

        public IAsyncCommand ToggleCommand { get; }

        public IAsyncCommand RefreshCommand { get; }

        public bool IsAnalyticsEnabled { get => Get<bool>(); set => Set(value); }
        
        public ViewModelInitState InitializedState { get => Get<ViewModelInitState>(); private set => Set(value); }

        public override async Task OnLoadedAsync()
        {
            await base.OnLoadedAsync();
            // The refresh runs on the thread pool rather than on the calling thread.
            await Task.Run(RefreshAsync);
        }

        public override async Task OnUnloadedAsync()
        {
            await base.OnUnloadedAsync();
            // Cancels any refresh or toggle in progress; a later command creates a new token
            // source.
            DisposeCurrentCancellationTokenSource();
        }

        public void Dispose() => DisposeCurrentCancellationTokenSource();

        private async Task RefreshAsync()
        {
            Log.Info(@"Control-Event: Refresh");
            var ct = GetCurrentCancellationToken();
            // The token also applies to waiting for the lock, so unloading cancels a command still
            // queued behind another.
            using var dummy = await asyncLock.LockAsync(ct);
            
            InitializedState = ViewModelInitState.Initializing;
            var response = await siteAnalyticsService.GetSiteAnalyticsAsync(ct);
            // Any failed fetch shows analytics as disabled; only a successful true result enables
            // it.
            IsAnalyticsEnabled = response.TryGetResult(out var enabled) && enabled;
            InitializedState = response.Success ? ViewModelInitState.Initialized : ViewModelInitState.FailedToInitialize;
        }

        private async Task ToggleSiteAnalyticsAsync()
        {
            Log.Info("Control-Event: Change in device analytics");
            var ct = GetCurrentCancellationToken();
            using var dummy = await asyncLock.LockAsync(ct);

            // The flip is shown first and reverted if the service reports failure; for example,
            // false becomes true, the write fails, and the value returns to false.
            IsAnalyticsEnabled = !IsAnalyticsEnabled;
            if (!await siteAnalyticsService.SetSiteAnalyticsAsync(IsAnalyticsEnabled, ct))
            {
                IsAnalyticsEnabled = !IsAnalyticsEnabled;
                // The warning is not awaited, so the lock is released without waiting for the
                // message to close.
                Task.Run(() => errorMessageService.ShowWarningMessage(
                        Resources.SiteAnalyticsPolicyViewModel_ErrorMessage_Title,
                        Resources.SiteAnalyticsPolicyViewModel_ErrorMessage_Message))
                    .FailOnFaulted();
            }
        }

        private CancellationToken GetCurrentCancellationToken()
        {
            CancellationToken property;
            lock (syncCancellation)
            {
                // Created on first use and after each disposal; the lock on syncCancellation makes
                // concurrent callers share one source.
                if (cancellationTokenSource == null)
                {
                    cancellationTokenSource = new CancellationTokenSource();
                }
                property = cancellationTokenSource.Token;
            }
            return property;
        }

        private void DisposeCurrentCancellationTokenSource()
        {
            lock (syncCancellation)
            {
                // The null-conditional calls make repeated unload or Dispose calls do nothing
                // after the first.
                cancellationTokenSource?.Cancel();
                cancellationTokenSource?.Dispose();
                cancellationTokenSource = null;
            }
        }
    }
}
