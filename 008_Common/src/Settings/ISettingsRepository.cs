/*
 * Named setting storage: read with a fallback default, write, and Load, Save or Reset the whole
 * store.
 */
namespace Common.Settings
{
    public interface ISettingsRepository
    {
        string Description { get; }

        T ReadSetting<T>(string settingName, T defaultValue);

        void WriteSetting<T>(string settingName, T settingsValue);

        void Load();

        void Save();

        void Reset();
    }
}
