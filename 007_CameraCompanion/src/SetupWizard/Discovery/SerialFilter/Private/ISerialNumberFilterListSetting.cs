/*
 * A read-write setting whose value is a serializable list of strings.
 */
using Common.Settings;

namespace CameraCompanion.SetupWizard.Discovery.SerialFilter.Private
{
    internal interface ISerialNumberFilterListSetting : IReadWriteSetting<SerializableList<string>>
    {
    }
}
