using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.Status;
using CameraCompanion.Configuration.Validators.Private.Notification;
using CameraCompanion.Telemetry;
using Common.Telemetry;
using CameraErrorStatus = CameraCompanion.Cameras.ErrorStatus;
using static Telvonex.Core.Logging.Log;
using CameraCompanion.Configuration.Validators.Private;

namespace CameraCompanion.Configuration.Validators
{
    /// <summary>
    /// Implemented by ValidatorService.
    /// </summary>
    internal interface IValidatorService
    {
        Task ValidateConfigurationAsync(global::Common.SerialNumber serialNumber, CameraId cameraId, bool validateDevice);

        void Dispose();

        void Start();
    }
}
