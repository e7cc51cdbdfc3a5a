// Stand-in for the maker's log4net configuration helper (namespace Telvonex.Log4NetLogger, not part
// of this commit): the log4net configuration file, read as a template with placeholders.
namespace Telvonex.Log4NetLogger
{
    using System;
    using System.IO;
    using Telvonex.Core.DependencyInjection;

    /// <summary>
    /// The text of a log4net XML configuration in which <see cref="ApplicationNamePlaceholder"/> and
    /// <see cref="LogFolderPlaceholder"/> stand for the values <see cref="Resolve"/> fills in.
    /// </summary>
    [ExcludeRegistration]
    public sealed class Log4NetConfigurationTemplate
    {
        public const string ApplicationNamePlaceholder = "{ApplicationName}";
        public const string LogFolderPlaceholder = "{LogFolder}";

        private readonly string text;

        private Log4NetConfigurationTemplate(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// Reads the file from <paramref name="rootDataFolder"/> when the user keeps one there, else
        /// the one shipped beside the program.
        /// </summary>
        public static Log4NetConfigurationTemplate GetConfigurationTemplate(string fileName, string rootDataFolder)
        {
            string path = Path.Combine(rootDataFolder, fileName);
            if (!File.Exists(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, fileName);
            }

            return new Log4NetConfigurationTemplate(File.ReadAllText(path));
        }

        public Log4NetConfiguration Resolve(string applicationName, string logFolder)
        {
            return new Log4NetConfiguration(this.text
                .Replace(ApplicationNamePlaceholder, applicationName, StringComparison.Ordinal)
                .Replace(LogFolderPlaceholder, logFolder, StringComparison.Ordinal));
        }
    }
}
