namespace CameraCompanion.Common.Constants
{
    /// <summary>
    /// Authentication modes.
    /// </summary>
    public enum AuthenticationMode
    {
        /// <summary>
        /// Basic authentication.
        /// </summary>
        Basic,

        /// <summary>
        /// Digest authentication.
        /// </summary>
        Digest
    }
}
