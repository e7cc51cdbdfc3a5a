namespace CameraCompanion.Configuration.Notifications.Private
{
    /// <summary>
    /// View model for one notification event type, holding its schedule and events child view models
    /// and its display and telemetry names.
    /// </summary>
    internal interface INotificationTypeViewModel
    {
        bool IsVisible { get; }
    }
}
