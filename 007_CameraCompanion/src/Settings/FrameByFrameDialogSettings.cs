/*
 * Persists the frame-by-frame dialog's window properties per user. It starts from a newly
 * constructed WindowPropertiesSerializable.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using CameraCompanion.Recordings.Investigation.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class FrameByFrameDialogSettings : UserSetting<WindowPropertiesSerializable>, IFrameByFrameDialogSettings
    {
        public FrameByFrameDialogSettings() : base(new WindowPropertiesSerializable())
        {
        }
    }
}
