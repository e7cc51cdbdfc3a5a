/*
 * Reads a device's tilt orientation by requesting a fixed set of parameters through the param
 * client and handing them to TiltOrientationParser for video source 0. A VapixException during the
 * request is logged and becomes NotApplicable, so callers receive a value rather than that
 * exception; other exceptions propagate.
 */
#nullable enable

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Devices;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras.TiltOrientations.Private
{
    using Properties = Telvonex.Vapix.Parameters.Properties;

    internal class TiltOrientationRetriever : ITiltOrientationRetriever
    {
        /// <summary>
        /// Only source 0 is queried, and the parser returns NotApplicable for any other index.
        /// </summary>
        private const int VideoSourceIndex = 0;

        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDeviceFactory deviceFactory;

        public TiltOrientationRetriever(
            IParamClientWrapper paramClientWrapper,
            IDeviceFactory deviceFactory)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.deviceFactory = deviceFactory;
        }

        /// <remarks>
        /// Camera Companion only supports orientation information for single-sensor
        /// products that are using Corridor format.
        /// </remarks>
        public async Task<TiltOrientation> GetAsync(SerialNumber serialNumber, CancellationToken ct)
        {
            serialNumber.RequiresNotNullOrWhiteSpace();

            try
            {
                // The device is built from the serial number through the factory for each call.
                var parameters = await paramClientWrapper.GetParametersAsync(
                    deviceFactory.Create(serialNumber), RequestParametersInternal, ct);

                return TiltOrientationParser.ParseValue(parameters, VideoSourceIndex);
            }
            catch (VapixException e)
            {
                Log.Warn($"Exception when trying to get tilt orientation from camera. Exception: {e}");
                return TiltOrientation.NotApplicable;
            }
        }

        /// <summary>
        /// Requested together so the parser can use the CameraTiltOrientation angle when present
        /// and otherwise fall back to PTZ limit set 5; Dewarp must be non-blank or the parser
        /// returns NotApplicable.
        /// </summary>
        private static readonly IReadOnlyList<string> RequestParametersInternal = new List<string>
        {
            ImageSource.I(VideoSourceIndex).CameraTiltOrientation,
            Properties.Image.Dewarp,
            PTZ.Limit.L(5).MaxTilt,
            PTZ.Limit.L(5).MinTilt,
            PTZ.Limit.L(5).MaxPan,
            PTZ.Limit.L(5).MinPan
        };
    }
}
