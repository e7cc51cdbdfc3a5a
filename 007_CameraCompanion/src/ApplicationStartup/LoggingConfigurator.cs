/*
 * Sets up log4net logging when constructed and lets application settings later adjust the detailed
 * file appender. The constructor loads the log4net.config template from the application data
 * folder. It resolves the template with the running app domain's friendly name and a DebugLogs
 * folder beneath that data folder, then activates it at once. OverrideLogConfig applies each
 * setting that parses to the same held configuration, and activates it again only when at least
 * one value changed.
 */
using System.IO;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;
using CameraCompanion.ApplicationStartup.Private;
using CameraCompanion.ApplicationUtilities;

namespace CameraCompanion.ApplicationStartup
{
    internal class LoggingConfigurator
    {
        /// <summary>
        /// All three overrides target only the appender with this name.
        /// </summary>
        private const string DetailedFileAppender = "DetailedFileAppender";
        private const string Log4NetConfigurationFileName = "log4net.config";
        private const string DebugLogsFolderName = "DebugLogs";

        private readonly Log4NetConfiguration log4NetConfiguration;

        public LoggingConfigurator()
        {
            string rootDataFolder = ApplicationPaths.ApplicationData;
            string debugLogFolder = Path.Combine(rootDataFolder, DebugLogsFolderName);
            
            var configurationTemplate = Log4NetConfigurationTemplate.GetConfigurationTemplate(Log4NetConfigurationFileName, rootDataFolder);
            log4NetConfiguration = configurationTemplate.Resolve(System.AppDomain.CurrentDomain.FriendlyName, debugLogFolder);
            log4NetConfiguration.Activate();
        }

        public void OverrideLogConfig(ILog4NetSettings log4NetSettings)
        {
            // When no setting parses, activation is skipped and the running configuration is left
            // as it is.
            if (OverrideWithAppSettings(log4NetSettings))
            {
                log4NetConfiguration.Activate();
            }
        }

        private bool OverrideWithAppSettings(ILog4NetSettings settings)
        {
            // The three checks are independent, so one call can apply any mix of level, file size
            // and file count; the result is true if at least one was applied.
            bool configurationOverridden = false;
            if (settings.TryParseLogLevel(out string logLevelValue))
            {
                Log.Info($"Log4Net log level overridden with value =\"{logLevelValue}\".");
                log4NetConfiguration.OverrideThresholdForAppender(DetailedFileAppender, logLevelValue);
                configurationOverridden = true;
            }

            if (settings.TryParseMaxFileSize(out string maxFileSizeValue))
            {
                Log.Info($"Log4Net max file size overridden with value =\"{maxFileSizeValue}\".");
                log4NetConfiguration.OverrideMaximumFileSizeForAppender(DetailedFileAppender, maxFileSizeValue);
                configurationOverridden = true;
            }
            
            if (settings.TryParseMaxFileCount(out string maxFileCountValue))
            {
                Log.Info($"Log4Net max file count overridden with value =\"{maxFileCountValue}\".");
                log4NetConfiguration.OverrideMaximumHistoryFileAmountForAppender(DetailedFileAppender, maxFileCountValue);
                configurationOverridden = true;
            }

            return configurationOverridden;
        }
    }
}
