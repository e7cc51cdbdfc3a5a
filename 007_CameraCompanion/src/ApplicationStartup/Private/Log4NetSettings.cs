using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Settings;

namespace CameraCompanion.ApplicationStartup.Private
{
    /// <summary>
    /// Reads the log overrides from the application settings. A level must be a log4net level
    /// name, a size a whole number with an optional KB, MB or GB suffix, a count a positive whole
    /// number.
    /// </summary>
    internal class Log4NetSettings : ApplicationReadOnlySetting<Log4NetSettingsSerializable>, ILog4NetSettings
    {
        private static readonly string[] LogLevels = { "ALL", "DEBUG", "INFO", "WARN", "ERROR", "FATAL", "OFF" };
        private static readonly Regex FileSizePattern = new Regex(@"^\d+(KB|MB|GB)?$", RegexOptions.IgnoreCase);

        public Log4NetSettings()
            : base(new Log4NetSettingsSerializable())
        {
        }

        public bool TryParseLogLevel(out string logLevel)
        {
            logLevel = Value?.LogLevel?.Trim().ToUpperInvariant();
            return logLevel != null && LogLevels.Contains(logLevel);
        }

        public bool TryParseMaxFileSize(out string maxFileSize)
        {
            maxFileSize = Value?.MaxFileSize?.Trim();
            return maxFileSize != null && FileSizePattern.IsMatch(maxFileSize);
        }

        public bool TryParseMaxFileCount(out string maxFileCount)
        {
            maxFileCount = Value?.MaxFileCount?.Trim();
            return int.TryParse(maxFileCount, NumberStyles.None, CultureInfo.InvariantCulture, out int count) && count > 0;
        }
    }
}
