using System;
using System.Linq;

namespace Common.Settings
{
    /// <summary>
    /// Contains all the arguments given to the application at start up.
    /// </summary>
    public static class ApplicationArguments
    {
        /// <summary>
        /// The update url or path.
        /// </summary>
        public static string UpdateUrlOrPath { get; } =
            GetValue("--updateUrl");

        /// <summary>
        /// The application settings path.
        /// </summary>
        public static string ApplicationSettingsPath { get; } =
            GetValue("--application-settings-path");

        /// <summary>
        /// The first argument that starts with the name is used, and it must split on '=' into
        /// exactly two parts. A value that itself contains '=' therefore yields null, as does a
        /// missing argument. The prefix match also lets a longer argument name starting with the
        /// same text match.
        /// </summary>
        private static string GetValue(string name) =>
            Environment.GetCommandLineArgs()
                .FirstOrDefault(a => a.StartsWith(name, StringComparison.OrdinalIgnoreCase))
                ?.Split('=') is { Length: 2 } args ? 
                    args[1] : null;
    }
}
