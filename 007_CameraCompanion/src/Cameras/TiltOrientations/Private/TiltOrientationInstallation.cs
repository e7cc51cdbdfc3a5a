/*
 * Records a device's chosen tilt orientation through the tilt orientation service and, unless the
 * choice is NotApplicable, also writes it to the camera as parameters. The service is called first
 * and its boolean result is not checked, so the stored value is requested even when the camera
 * write is skipped or fails. A VapixException from the write is logged, tracked and published
 * through the mediator as an error install status instead of being rethrown. The method then waits
 * a fixed time so the camera can apply the change before the caller continues. TiltToParameter
 * turns the orientation into the angle string that the camera parameter takes.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Properties;
using CameraCompanion.SetupWizard;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.Wrappers.Vapix.Param;
using Common.Mediating;
using Common.Telemetry;
using Telvonex.Vapix.Parameters;
using Parameters = Telvonex.Vapix.Parameters;
using static Telvonex.Core.Logging.Log;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{  
    class TiltOrientationInstallation : ITiltOrientationInstallation
    {
        /// <summary>
        /// Passed to the delay service at the end of SetTiltOrientationAsync, so each call that
        /// reaches the camera write then waits 10 seconds unless the token is cancelled.
        /// </summary>
        private static readonly TimeSpan TimeForTiltOrientationChangesToBeApplied = TimeSpan.FromSeconds(10);
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDelayService delayService;
        private readonly ITiltOrientationService tiltOrientationService;
        private readonly IMediator mediator;
        
        public TiltOrientationInstallation(IParamClientWrapper paramClientWrapper, IDelayService delayService, ITiltOrientationService tiltOrientationService, IMediator mediator)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.delayService = delayService;
            this.tiltOrientationService = tiltOrientationService;
            this.mediator = mediator;
        }

        /// <summary>
        /// The NotApplicable case returns right after the service call, with no parameter write and
        /// no 10 second wait.
        /// </summary>
        public async Task SetTiltOrientationAsync(Device device, TiltOrientation tiltOrientation, CancellationToken ct)
        {
            await this.tiltOrientationService.AddOrUpdateAsync(device.SerialNumber, tiltOrientation, ct);

            // No need to set ParameterNames.Parameters.System.CameraOrientationSet=yes if tilt orientation is not applicable
            if (tiltOrientation == TiltOrientation.NotApplicable)
            {
                return;
            }
            
            // Both values go to the camera in one SetParametersAsync call. CameraOrientationSet
            // flags the orientation as configured, and image source 0 gets the angle, so Ceiling
            // sends "-90".
            var parameters = new NameValueCollection
            {
                { Parameters.System.CameraOrientationSet, "yes" },
                { ImageSource.I(0).CameraTiltOrientation, TiltToParameter(tiltOrientation) }
            };

            // Only VapixException is handled here. Any other exception propagates to the caller
            // and skips the wait below.
            try
            {
                await this.paramClientWrapper.SetParametersAsync(device, parameters, ct);
            }
            catch (VapixException vapixException)
            {
                Warn($"Failed to set tilt orientation on device: {device}. error: {vapixException}");
                Track.Event(TelemetryCategory.FirstTimeUse, TelemetryLabel.ErrorSetTiltOrientation);
                // The failure reaches mediator subscribers as a FailedToSetTiltOrientation status
                // of type Error rather than reaching the caller, so the method still completes
                // normally.
                this.mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, DeviceInstallationStatus.FailedToSetTiltOrientation, StatusType.Error));
            }

            // Runs after a successful write and also after a caught VapixException.
            await this.delayService.WaitAsync(TimeForTiltOrientationChangesToBeApplied, ct);
        }

        /// <summary>
        /// Maps Ceiling to "-90", Desk to "90" and Wall to "0". Any other value, NotApplicable
        /// included, throws through the asserter, which is why SetTiltOrientationAsync returns
        /// before calling this for NotApplicable.
        /// </summary>
        private static string TiltToParameter(TiltOrientation tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case TiltOrientation.Ceiling: return "-90";
                case TiltOrientation.Desk: return "90";
                case TiltOrientation.Wall: return "0";
                default: throw Telvonex.Core.Contracts.Asserter.FailException("Unsupported tilt orientation {0}", tiltOrientation);
            }
        }
    }
}
