/*
 * Reads a camera's digital PTZ support and view-area lock state in one parameter request. It
 * returns null when the request fails with a VAPIX error, so callers can tell "unknown" apart from
 * "not supported".
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters.Properties;
using static Telvonex.Vapix.Parameters.PTZ;
using CameraCompanion.Cameras;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Devices.Ptz.Private
{
    internal class DigitalPtzService : IDigitalPtzService
    {
        /// <summary>
        /// Only the exact text "yes" counts as supported, and any other value or casing counts as
        /// unsupported.
        /// </summary>
        private const string DigitalPtzSupported = "yes";
        /// <summary>
        /// A Locked value of exactly "false" is read as the default view area being enabled, and
        /// anything else as disabled.
        /// </summary>
        private const string PtzForViewAreaEnabled = "false";

        /// <summary>
        /// Builds a fresh two-name list for the given view, so both values come back from one
        /// request.
        /// </summary>
        private static ReadOnlyCollection<string> ParameterList(int view) =>
            new ReadOnlyCollection<string>(new List<string>
            {
                PTZ.DigitalPTZ,
                Various.V(view).Locked,
            });

        private readonly IParamClientWrapper paramClientWrapper;

        public DigitalPtzService(IParamClientWrapper paramClientWrapper)
        {
            this.paramClientWrapper = paramClientWrapper;
        }

        public async Task<DigitalPtzCapabilities?> GetDigitalPtzCapabilitiesAsync(Camera camera, CancellationToken ct)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            try
            {
                // PTZ view areas are numbered from 1, so video source 0 reads V1.
                var view = (int)camera.VideoSourceIndex + 1;
                // For example, video source 2 gives view 3, so the lock parameter read is that of
                // V3.
                var parameters = await paramClientWrapper.GetParametersAsync(
                    camera.Device,
                    ParameterList(view),
                    ct);

                string? digitalPtz = parameters[PTZ.DigitalPTZ];
                string? ptzView = parameters[Various.V(view).Locked];

                var digitalPtzSupported = digitalPtz == DigitalPtzSupported;
                var defaultViewAreaIsEnabled = ptzView == PtzForViewAreaEnabled;

                return new DigitalPtzCapabilities(
                    digitalPtzSupported: digitalPtzSupported,
                    isDefaultViewAreaEnabled: defaultViewAreaIsEnabled);
            }
            catch (VapixException e)
            {
                // Only VapixException is turned into null. Other exceptions reach the caller.
                Log.Warn($"Failed to get whether digital PTZ is supported: {camera}, {e}");
                return null;
            }
        }
    }
}
