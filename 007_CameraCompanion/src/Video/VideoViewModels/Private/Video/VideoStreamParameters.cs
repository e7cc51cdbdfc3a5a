using Telvonex.Core.Contracts;
using Telvonex.MediaEngine.Services.Rendering;
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamingSessions;

namespace CameraCompanion.Video.VideoViewModels.Private.Video
{
    /// <summary>
    /// A wrapper for objects passed to <see cref="IVideoStream"/>.
    /// </summary>
    internal sealed class VideoStreamParameters
    {
        public VideoStreamParameters(RenderSurfaceId renderSurfaceId, Camera camera, ConnectionPoint connectionPoint)
        {
            // OpenStreamAsync returns before building parameters when no surface was supplied, so
            // this check only fails when called from elsewhere.
            Parameter.RequiresNotNull(renderSurfaceId);
            Parameter.RequiresNotNull(camera);
            Parameter.RequiresNotNull(connectionPoint);

            RenderSurfaceId = renderSurfaceId;
            Camera = camera;
            ConnectionPoint = connectionPoint;
        }

        /// <summary>
        /// The render surface.
        /// </summary>
        public RenderSurfaceId RenderSurfaceId { get; }

        /// <summary>
        /// The camera.
        /// </summary>
        public Camera Camera { get; }

        /// <summary>
        /// The connection point.
        /// </summary>
        public ConnectionPoint ConnectionPoint { get; }
    }
}
