namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// Whether the refresh token still holds after a refresh.
    /// </summary>
    public enum RefreshTokenChangedState
    {
        Valid,
        Invalid,
        Error
    }
}
