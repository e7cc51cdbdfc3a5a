/*
 * Declares a service that runs ICameraOperation steps on a Camera or IDeviceOperation steps on the
 * device with a given SerialNumber, each call returning a Task<bool>. Overloads add an error
 * callback and, for devices, a postValidation flag.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;
using Common.Telemetry;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;

namespace CameraCompanion.Configuration.Operations
{
    internal interface IConfigurationService
    {
        Task<bool> ConfigureCameraAsync(Camera camera, params ICameraOperation[] operations);

        /// <summary>
        /// The error callback receives an IEnumerable of cameras, not the single camera passed in.
        /// </summary>
        Task<bool> ConfigureCameraAsync(Camera camera, Action<IEnumerable<Camera>> onConfigurationErrorAction, params ICameraOperation[] cameraOperationsToExecute);

        Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, params IDeviceOperation[] deviceOperationsToExecute);

        Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute);

        Task<bool> ConfigureDeviceAsync(SerialNumber serialNumber, bool postValidation, Action<SerialNumber> onConfigurationErrorAction, params IDeviceOperation[] deviceOperationsToExecute);
    }
}
