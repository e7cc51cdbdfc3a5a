/*
 * Read-write setting holding a serializable list of view mode settings, with no extra members.
 */
using CameraCompanion.Media.ViewModes.Private;
using Common.Settings;

namespace CameraCompanion.Media.ViewModes.Private
{
    internal interface ISelectedViewModesSetting : IReadWriteSetting<SerializableList<ViewModeSettingSerializable>>
    {
    }
}
