namespace CameraCompanion.ApplicationWindow.Information.Private
{
    /// <summary>
    /// Shared popup state; IsActive drives visibility and is cleared by the close command or the
    /// service's timer.
    /// </summary>
    internal interface INotificationPopupViewModel
    {
        string Title { get; set; }

        string Content { get; set; }

        bool IsActive { get; set; }
    }
}
