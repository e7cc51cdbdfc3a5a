namespace CameraCompanion.NorraRia.Events.Notifications
{
    /// <summary>
    /// The error the event stream reports.
    /// </summary>
    public enum EventStreamError
    {
        None,
        Connection,
        RemovedFromSite,
        UserRoleUpdated,
        RefreshTokenError,
        InvalidRefreshToken,
        SiteRemovedFromDifferentClient
    }
}
