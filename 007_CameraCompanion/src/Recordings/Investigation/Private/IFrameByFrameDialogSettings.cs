using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal interface IFrameByFrameDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
