/*
 * Runs device operations against one device named by serial number and returns a bool. One
 * overload also takes a callback that receives the serial number on a configuration error.
 */
namespace CameraCompanion.Configuration.Operations
{
    /// <summary>
    /// Implemented by MaintenanceOperationService.
    /// </summary>
    using Telvonex.Core.Contracts;
    using global::Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Devices.Refresh;

    internal interface IMaintenanceOperationService
    {
        /// <summary>
        /// Because of params, operations can be passed inline or as an array, and a call with none
        /// still compiles.
        /// </summary>
        Task<bool> RunAsync(SerialNumber serialNumber, params IDeviceOperation[] deviceOperationsToExecute);

        Task<bool> RunAsync(SerialNumber serialNumber, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute);
    }
}
