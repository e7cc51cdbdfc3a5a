/*
 * Declares the single restart entry point, which callers reach by device serial number and await
 * as a Task, so completion or failure shows up only through that task.
 */
namespace CameraCompanion.Devices.Restart
{
    /// <summary>
    /// Restarts a device. Restarting an NVR also waits for the devices connected to it to come back.
    /// </summary>
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using CameraCompanion.Configuration.Operations;
    using CameraCompanion.Devices.CollectionChanges;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Status;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices;
    using CameraCompanion.Metadata.SystemReady;
    using CameraCompanion.Properties;
    using global::Common;

    internal interface IRestartService
    {
        /// <summary>
        /// The parameter is marked NotNull, so callers must pass a serial number; the method
        /// returns no result other than the task finishing or faulting.
        /// </summary>
        Task RestartAsync([NotNull] SerialNumber serialNumber);
    }
}
