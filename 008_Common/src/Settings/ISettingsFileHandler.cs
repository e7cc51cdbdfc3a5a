/*
 * Gives the settings file path and creates text readers and writers for it. It can also check that
 * the file exists and create its path.
 */
using System.IO;

namespace Common.Settings
{
    public interface ISettingsFileHandler
    {
        string FilePath { get; }

        TextWriter CreateTextWriter();

        TextReader CreateTextReader();

        bool SettingsFileExists();

        bool CreateSettingsPathIfNotExists();
    }
}
