using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Devices.Refresh;
using CameraCompanion.Configuration.Operations.Private;
using Common;

namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Implemented by MaintenanceOperationService.
    /// </summary>
    internal interface IMaintenanceOperationService
    {
        Task<bool> RunAsync(SerialNumber serialNumber, params IDeviceOperation[] deviceOperationsToExecute);

        Task<bool> RunAsync(SerialNumber serialNumber, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute);
    }
}
