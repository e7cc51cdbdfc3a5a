/*
 * Converts a named setting value to an XML string and back again.
 */
namespace Common.Settings
{
    public interface ISettingsSerializer
    {
        string Serialize<T>(string settingsName, T value);

        T Deserialize<T>(string xmlValue);
    }
}
