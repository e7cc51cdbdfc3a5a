using Common.Help;

namespace CameraCompanion.Configuration.Notifications
{
    /// <summary>
    /// One shared instance hosts all notification types, and each child keeps a handler pointing back
    /// to it until Dispose.
    /// </summary>
    internal interface INotificationsConfigurationViewModel
    {
        HelpId HelpId { get; }

        string TrackName { get; }
    }
}
