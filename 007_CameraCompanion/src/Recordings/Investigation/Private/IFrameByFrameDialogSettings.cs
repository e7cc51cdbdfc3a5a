/*
 * Read-write setting storing the frame by frame dialog's window properties in serializable form.
 */
using CameraCompanion.Common.UI.ConsistentDialogs;
using Common.Settings;

namespace CameraCompanion.Recordings.Investigation.Private
{
    internal interface IFrameByFrameDialogSettings : IReadWriteSetting<WindowPropertiesSerializable>
    {
    }
}
