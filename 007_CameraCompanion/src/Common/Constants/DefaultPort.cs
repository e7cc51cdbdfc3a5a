namespace CameraCompanion.Common.Constants
{
    /// <summary>
    /// Default ports.
    /// </summary>
    public static class DefaultPort
    {
        /// <summary>
        /// HTTP port.
        /// </summary>
        public const uint Http = 80;

        /// <summary>
        /// HTTPS port.
        /// </summary>
        public const uint Https = 443;
    }
}
