/*
 * Validates the configuration of one camera, identified by its device serial number and CameraId.
 * The validateDevice flag decides whether the device is passed along for validation too, and the
 * single member returns a plain Task.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Validators.Private.Notification;
using CameraCompanion.Telemetry;
using CameraErrorStatus = CameraCompanion.Cameras.ErrorStatus;
using Common.Telemetry;
using Telvonex.Core.DependencyInjection;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Configuration.Validators
{
    /// <summary>
    /// Only one instance exists, so there is only one subscription to validation requests.
    /// </summary>
    using static Telvonex.Core.Logging.Log;

    internal interface IValidatorService
    {
        /// <summary>
        /// SerialNumber is written as global::Common because, inside this namespace, the bare name
        /// Common would resolve to CameraCompanion.Common first.
        /// </summary>
        Task ValidateConfigurationAsync(global::Common.SerialNumber serialNumber, CameraId cameraId, bool validateDevice);
    }
}
