using Common.Settings;

namespace Common.Localization
{
    /// <summary>
    /// The language code the user chose; null when none was chosen.
    /// </summary>
    public interface IPreferredLanguageSetting : IReadWriteSetting<string>
    {
    }
}
