/*
 * Runs device operations as a maintenance operation. The device is flagged in the maintenance
 * status service for the whole run, and the given operations plus a device refresh are passed to
 * the configuration service. The flag is cleared afterwards. If configuration does not succeed,
 * including when it throws, a second configuration run performs only the refresh, with a no-op
 * error action.
 */
namespace CameraCompanion.Configuration.Operations.Private
{
    using Telvonex.Core.Contracts;
    using global::Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Devices.Refresh;

    internal class MaintenanceOperationService : IMaintenanceOperationService
    {
        private readonly IConfigurationErrorHandler configurationErrorHandler;
        private readonly IConfigurationService configurationService;
        private readonly IRefreshDeviceOperation refreshDeviceOperation;
        private readonly IMaintenanceStatusService maintenanceStatusService;

        public MaintenanceOperationService(
            IConfigurationErrorHandler configurationErrorHandler,
            IConfigurationService configurationService,
            IRefreshDeviceOperation refreshDeviceOperation,
            IMaintenanceStatusService maintenanceStatusService)
        {
            this.configurationErrorHandler = configurationErrorHandler;
            this.configurationService = configurationService;
            this.refreshDeviceOperation = refreshDeviceOperation;
            this.maintenanceStatusService = maintenanceStatusService;
        }

        public Task<bool> RunAsync(SerialNumber serialNumber, params IDeviceOperation[] deviceOperationsToExecute)
        {
            // Uses the configuration error handler's dialog as the action taken on a configuration
            // error.
            return RunAsync(serialNumber, configurationErrorHandler.ShowErrorDialog, deviceOperationsToExecute);
        }

        public async Task<bool> RunAsync(SerialNumber serialNumber, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute)
        {
            ((string)serialNumber).RequiresNotNullOrWhiteSpace();

            var operationSuccessful = false;

            try
            {
                maintenanceStatusService.Add(serialNumber);

                IList<IDeviceOperation> deviceOperations = deviceOperationsToExecute.ToList();
                // The refresh always runs last, after the caller's operations, so two given
                // operations become a three-element array.
                deviceOperations.Add(refreshDeviceOperation);

                operationSuccessful = await configurationService.ConfigureDeviceAsync(serialNumber, onConfigurationErrorAction, deviceOperations.ToArray());
            }
            finally
            {
                // operationSuccessful is still false here when ConfigureDeviceAsync threw. The
                // refresh therefore runs on exceptions too, and the exception continues after this
                // block.
                if (!operationSuccessful)
                {
                    await configurationService.ConfigureDeviceAsync(serialNumber, Actions.DoNothing, refreshDeviceOperation);
                }

                maintenanceStatusService.Remove(serialNumber);
            }

            return operationSuccessful;
        }
    }
}
