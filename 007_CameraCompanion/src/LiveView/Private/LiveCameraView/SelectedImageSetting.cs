/*
 * Per-user site setting holding the list of SelectedImage entries; it starts as an empty list
 * rather than null.
 */
using CameraCompanion.Settings;
using Common.Settings;

namespace CameraCompanion.LiveView.Private.LiveCameraView
{
    internal class SelectedImageSetting : UserSiteSetting<SerializableList<SelectedImage>>, ISelectedImageSetting
    {
        public SelectedImageSetting() : base(new SerializableList<SelectedImage>())
        {
        }
    }
}
