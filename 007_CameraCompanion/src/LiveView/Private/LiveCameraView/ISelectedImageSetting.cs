/*
 * A readable and writable setting holding the selected images as a serializable list.
 */
using Common.Settings;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    internal interface ISelectedImageSetting : IReadWriteSetting<SerializableList<SelectedImage>>
    {
    }
}
