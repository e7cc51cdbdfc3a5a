using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session.Subscriptions
{
    /// <summary>
    /// The session's Ending notifications.
    /// </summary>
    public interface ISessionEndingSubscription : ISubscription<SessionNotification>
    {
    }
}
