using CameraCompanion.Cameras;
using Telvonex.UI.Components.LiveView;

namespace CameraCompanion.LiveView
{
    /// <summary>
    /// The image (view area) selected for a camera changed.
    /// </summary>
    internal class SelectedImageChangeNotification
    {
        public SelectedImageChangeNotification(CameraId cameraId, ImageIndex imageIndex)
        {
            CameraId = cameraId;
            ImageIndex = imageIndex;
        }

        public CameraId CameraId { get; }

        public ImageIndex ImageIndex { get; }
    }
}
