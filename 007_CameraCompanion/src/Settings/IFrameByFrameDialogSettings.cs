using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Per-user size and position of the frame-by-frame dialog.
    /// </summary>
    internal interface IFrameByFrameDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
