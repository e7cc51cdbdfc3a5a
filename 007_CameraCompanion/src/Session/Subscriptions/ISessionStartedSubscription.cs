using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session.Subscriptions
{
    /// <summary>
    /// The session's Started notifications.
    /// </summary>
    public interface ISessionStartedSubscription : ISubscription<SessionNotification>
    {
    }
}
