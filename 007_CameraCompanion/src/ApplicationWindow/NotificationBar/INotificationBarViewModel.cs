namespace CameraCompanion.ApplicationWindow.NotificationBar
{
    /// <summary>
    /// The notification bar; Content null means nothing is shown.
    /// </summary>
    public interface INotificationBarViewModel
    {
        INotificationBarContentViewModel Content { get; set; }
    }
}
