using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Private.LiveCameraView;

namespace CameraCompanion.LiveView
{
    internal interface ICameraImageParameterCache
    {
        Task<IImmutableList<Image>> GetCameraImagesAsync(CameraId cameraId);
    }
}
