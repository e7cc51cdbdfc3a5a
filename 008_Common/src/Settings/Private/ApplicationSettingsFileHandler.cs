/*
 * Chooses the application settings file. The base class builds the default path, but if a settings
 * path came from the command line, that file must already exist or construction fails with
 * FileNotFoundException.
 */
namespace Common.Settings.Private
{
    using global::System.IO;
    using global::System.Security;

    using Telvonex.Core.Logging;

    internal class ApplicationSettingsFileHandler : SettingsFileHandler, IApplicationSettingsFileHandler
    {
        public ApplicationSettingsFileHandler(IApplicationDataPath directoryPath, IApplicationSettingsFileName fileName)
            : base(directoryPath, fileName)
        {
            var argumentPath = ApplicationArguments.ApplicationSettingsPath;
            // No path on the command line keeps the default file path from the base class.
            if (argumentPath == null)
            {
                return;
            }

            if (File.Exists(argumentPath))
            {
                FilePath = argumentPath;
                return;
            }

            throw new FileNotFoundException("Command line arguments indicated that application settings would be located at " + argumentPath + ", but the file does not exist.");
        }
    }
}
