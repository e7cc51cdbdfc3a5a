using CameraCompanion.LiveView.Private.LiveCameraView;
using Common.Settings;

namespace CameraCompanion.LiveView
{
    internal interface ISelectedImageSetting : IReadWriteSetting<SerializableList<SelectedImage>>
    {
    }
}
