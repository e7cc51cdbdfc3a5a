/*
 * Looks up asynchronously the images of the camera with the given id, handing them back as an
 * immutable list that callers cannot change.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    internal interface ICameraImageParameterCache
    {
        Task<IImmutableList<Image>> GetCameraImagesAsync(CameraId cameraId);
    }
}
