/*
 * Gathers the live focus and zoom state of a camera for the image settings group info cache. It
 * first asks the PTZ client for the current position, using the camera's VAPIX video source, and
 * then asks the optics service for the optics setup positions. Both results go into a
 * FocusAndZoomGroupInfo, which the PTZ settings parser later reads. A VAPIX failure on the PTZ
 * query is logged and leaves the position null rather than failing the whole retrieval. A null
 * optics result is replaced by zero positions.
 */
namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom.GroupInfo
{
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Optics;
    using Telvonex.Vapix.Ptz;

    using CameraCompanion.Cameras.FocusAndZoom;
    using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;

    using static System.Threading.CancellationToken;
    using static Telvonex.Core.Contracts.Parameter;

    internal class FocusAndZoomGroupInfoPlugin : IGroupInfoRetriever
    {
        private readonly IPtzClient ptzClient;

        private readonly IOpticsService opticsService;

        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        /// <summary>
        /// Both axes are set to 0 and used when the optics service returns null, so consumers do
        /// not have to null-check OpticsSetupPositions.
        /// </summary>
        private readonly OpticsSetupPositions defaultPositionOpticsPositions = new OpticsSetupPositions(0F, 0F);

        public FocusAndZoomGroupInfoPlugin(IPtzClient ptzClient, IOpticsService opticsService,
            IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.ptzClient = ptzClient;
            this.opticsService = opticsService;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        /// <summary>
        /// The two requests run one after the other, not in parallel. An exception from the optics
        /// call is not caught here and propagates to the caller.
        /// </summary>
        public async Task<IGroupInfo> RetrieveInfoAsync(Camera camera)
        {
            RequiresNotNull(camera);
            Log.Info($"Retrieving group info for {camera}.");

            var ptzPosition = await RetrievePtzPositionAsync(camera);
            var opticsSetupPositions = await opticsService.GetOpticsSetupPositionAsync(camera, None);
            return new FocusAndZoomGroupInfo(ptzPosition, opticsSetupPositions ?? defaultPositionOpticsPositions);
        }

        /// <summary>
        /// Returns null when the camera rejects the PTZ request with a VapixException. Other
        /// exception types, including any raised by the converter, are not caught.
        /// </summary>
        private async Task<PtzPosition> RetrievePtzPositionAsync(Camera camera)
        {
            PtzPosition ptzPosition = null;

            try
            {
                var vapixVideoSource = toVapixDeviceConverter.ToVapixVideoSource(camera);
                ptzPosition = await ptzClient.GetPtzPositionAsync(vapixVideoSource, None);
            }
            catch (VapixException e)
            {
                // Ptz position is not supported on all models. 
                Log.Info($"Failed to retrieve focus and zoom positions. Probably no support for focus and zoom. Error: {e.Message}", e);
            }

            return ptzPosition;
        }
    }
}
