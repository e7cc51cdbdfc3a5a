namespace CameraCompanion.Configuration.ConfigurationTasks
{
    /// <summary>
    /// The state of a camera's or device's configuration, as shown beside it.
    /// </summary>
    public enum ConfigurationStatus
    {
        Unknown,

        /// <summary>
        /// The name the cache refresher gives a device with no known status; the same as Unknown.
        /// </summary>
        Undefined = Unknown,
        Ok,
        Loading,
        Error,
        ConfigurationError,
        InvalidCredentials,
        NoContact
    }
}
