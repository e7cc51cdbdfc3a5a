namespace CameraCompanion.Media.StreamingSessions
{
    /// <summary>
    /// Indicates an error in a streaming session.
    /// </summary>
    public enum StreamingSessionError
    {
        /// <summary>
        /// No error has occurred.
        /// </summary>
        NoError,
        /// <summary>
        /// An unknown error has occurred.
        /// </summary>
        Unknown,
        /// <summary>
        /// Couldn't connect to a device.
        /// </summary>
        NoContact,
        /// <summary>
        /// A device rejected a credential.
        /// </summary>
        UnauthorizedAccess
    }
}
