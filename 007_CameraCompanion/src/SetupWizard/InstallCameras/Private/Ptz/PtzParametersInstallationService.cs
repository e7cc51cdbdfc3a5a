/*
 * Makes sure a camera's PTZ.ResponseEncoding parameter is "utf-8". It reads the value already
 * cached on the WizardCamera and writes to the camera only when that value differs.
 * SetParametersAsync passes the cached value to TryUpdateResponseEncodingAsync. That method treats
 * null as a missing parameter and skips it, skips a value that already matches, and otherwise
 * sends one name/value pair through the param client wrapper. Non-fatal write failures are logged
 * as warnings and not rethrown, so the caller gets no success signal.
 */
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Ptz
{
    /// <summary>
    ///     Sets recommended values on certain parameters that PTZ cameras need to function properly.
    /// </summary>
    internal class PtzParametersInstallationService : IPtzParametersInstallationService
    {
        private const string Utf8 = "utf-8";
        private readonly IParamClientWrapper paramClientWrapper;

        public PtzParametersInstallationService(IParamClientWrapper paramClientWrapper)
        {
            this.paramClientWrapper = paramClientWrapper;
        }

        /// <inheritdoc />
        public async Task SetParametersAsync(WizardCamera camera, CancellationToken ct)
        {
            // The value comes from the camera's cached parameters, not from a fresh read, and a
            // null here is handled below as a missing parameter.
            await TryUpdateResponseEncodingAsync(camera, camera.Parameters[PTZ.ResponseEncoding], ct);
        }

        /// <summary>
        ///     Updates the value of parameter PTZ.ResponseEncoding to utf-8, if not already that value.
        /// </summary>
        public async Task TryUpdateResponseEncodingAsync(Device camera, string currentValue, CancellationToken ct)
        {
            if (currentValue is null)
            {
                Log.Debug("Parameter ResponseEncoding is missing on camera " +
                     $"{camera.SerialNumber}. It is either not a PTZ or has too low firmware.");
                return;
            }

            // The comparison is ordinal and case-sensitive, so a current value of "UTF-8" is not
            // equal and is rewritten as "utf-8".
            if (currentValue == Utf8)
            {
                Log.Debug($"Camera {camera.SerialNumber} already has parameter value " +
                    $"{nameof(PTZ.ResponseEncoding)} = {Utf8}.");
                return;
            }

            try
            {
                // A single-entry collection, so only this one parameter is sent to the camera.
                var newValue = new NameValueCollection {{PTZ.ResponseEncoding, Utf8}};
                await paramClientWrapper.SetParametersAsync(camera, newValue, ct);
                Log.Info($"Updated parameter {nameof(PTZ.ResponseEncoding)} on camera " +
                    $"{camera.SerialNumber} to have value {Utf8}.");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to update parameter {nameof(PTZ.ResponseEncoding)} " +
                    $"on camera {camera.SerialNumber} to have value {Utf8}.");
            }
        }
    }
}
