/*
 * Immutable message pairing a camera ID with its newly selected image index.
 */
using CameraCompanion.Cameras;

namespace CameraCompanion.LiveView.Private;

sealed class SelectedImageChangeNotification(CameraId cameraId, ImageIndex imageIndex)
{
    public CameraId CameraId { get; } = cameraId;

    public ImageIndex ImageIndex { get; } = imageIndex;
}
