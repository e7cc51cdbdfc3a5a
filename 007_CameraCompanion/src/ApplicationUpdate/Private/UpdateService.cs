/*
 * Starts the periodic update checker and restarts the app through the update manager. The checker
 * runs only when the app is an installed copy and is either a release candidate or in the update
 * manager's test mode. If a restart cannot be arranged, the user gets a warning. The checker's
 * token comes from a source created with this service, and Dispose disposes that source and the
 * update manager wrapper.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Wrappers.Squirrel;
using Common.Telemetry;

namespace CameraCompanion.ApplicationUpdate.Private
{
    [SingleInstance]
    internal class UpdateService : IUpdateService
    {
        private readonly IProductVersionProvider productVersionProvider;
        private readonly IUpdateManagerWrapper updateManagerWrapper;
        private readonly IPeriodicUpdateChecker periodicUpdateChecker;
        private readonly IErrorMessageService errorMessageService;
        private readonly CancellationTokenSource cts = new CancellationTokenSource();

        public UpdateService(IProductVersionProvider productVersionProvider,
                             IUpdateManagerWrapper updateManagerWrapper,
                             IPeriodicUpdateChecker periodicUpdateChecker,
                             IErrorMessageService errorMessageService)
        {
            this.productVersionProvider = productVersionProvider;
            this.updateManagerWrapper = updateManagerWrapper;
            this.periodicUpdateChecker = periodicUpdateChecker;
            this.errorMessageService = errorMessageService;
        }

        public bool IsInstalledApp => updateManagerWrapper.IsInstalledApp;

        public void Dispose()
        {
            cts.Dispose();
            updateManagerWrapper.Dispose();
        }

        public void Start()
        {
            // For example, an installed build that is not a release candidate still runs the
            // checker in test mode, and a copy that is not installed never runs it, whatever the
            // other flags say.
            bool doRunUpdater = updateManagerWrapper.IsInstalledApp &&
                                (productVersionProvider.IsReleaseCandidate || updateManagerWrapper.IsInTestMode);
            if (doRunUpdater)
            {
                // The returned task is not awaited, so Start returns at once while polling
                // continues in the background.
                periodicUpdateChecker.StartAsync(cts.Token).FailOnFaulted();
            }
        }

        public async Task<bool> RestartAppWhenExitedAsync(params string[] additionalArguments)
        {
            bool success = await updateManagerWrapper.RestartAppWhenExitedAsync(additionalArguments);
            // A false result shows a warning built from the restart-error resources and is still
            // returned, so callers decide what happens next.
            if (!success)
            {
                errorMessageService.ShowWarningMessage(Properties.Resources.SquirrelRestartError_Title,
                                                       Properties.Resources.SquirrelRestartError_Message,
                                                       true);
            }

            return success;
        }
    }
}
