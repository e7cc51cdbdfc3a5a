namespace CameraCompanion.Session.Notifications
{
    /// <summary>
    /// Type of session notifications.
    /// </summary>
    public enum SessionNotificationType
    {
        /// <summary>
        /// Zero is Started, the default value.
        /// </summary>
        Started = 0,
        Ending,
    }
}
