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
        Digest,

        /// <summary>
        /// A cloud bridge device reached with the external certificate.
        /// </summary>
        ExternalCertificate,

        /// <summary>
        /// A cloud bridge device reached with plain credentials.
        /// </summary>
        Credentials
    }
}
