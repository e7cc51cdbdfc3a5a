namespace CameraCompanion.ApplicationStartup.Private
{
    /// <summary>
    /// Overrides of the detailed log file's configuration, read from the application settings.
    /// Each method gives false when its value is not set or not valid.
    /// </summary>
    internal interface ILog4NetSettings
    {
        bool TryParseLogLevel(out string logLevel);

        bool TryParseMaxFileSize(out string maxFileSize);

        bool TryParseMaxFileCount(out string maxFileCount);
    }
}
