/*
 * Per-camera image queries by CameraId: the available images, the selected image index, and
 * setting that index with a bool result.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.LiveView.Private.LiveCameraView;

namespace CameraCompanion.LiveView
{
    interface ILiveImageService
    {
        Task<IImmutableList<Image>> GetImagesAsync(CameraId cameraId);
        Task<ImageIndex> GetSelectedImageIndexAsync(CameraId cameraId);
        Task<bool> SetSelectedImageIndexAsync(CameraId cameraId, ImageIndex imageIndex);
    }
}
