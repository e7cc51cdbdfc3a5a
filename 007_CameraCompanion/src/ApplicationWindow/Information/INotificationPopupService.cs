namespace CameraCompanion.ApplicationWindow.Information
{
    /// <summary>
    /// Shows one popup at a time for 8 seconds; a new popup replaces the text and restarts timing.
    /// </summary>
    internal interface INotificationPopupService
    {
        void CreateNotificationPopup(string title, string content);
    }
}
