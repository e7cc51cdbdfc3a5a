namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Notification indicating that a refresh token has changed
    /// </summary>
    internal class RefreshTokenChangedNotification
    {
        /// <summary>
        /// Denotes the new input state.
        /// </summary>
        public RefreshTokenChangedState State { get; }

        /// <summary>
        /// Holds only the new state. The token itself is not carried.
        /// </summary>
        public RefreshTokenChangedNotification(RefreshTokenChangedState state)
        {
            State = state;
        }
    }
}
