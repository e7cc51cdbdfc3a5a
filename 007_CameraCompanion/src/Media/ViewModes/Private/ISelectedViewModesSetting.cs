using Common.Settings;

namespace CameraCompanion.Media.ViewModes.Private
{
    internal interface ISelectedViewModesSetting : IReadWriteSetting<SerializableList<ViewModeSettingSerializable>>
    {
    }
}
