using Common.Settings;

namespace CameraCompanion.Settings
{
    /// <summary>
    /// Application list of serial numbers used to filter discovery.
    /// </summary>
    internal interface ISerialNumberFilterListSetting : IReadWriteSetting<SerializableList<string>>
    {
    }
}
