using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session.Private
{
    /// <summary>
    /// Pushes session notifications out to subscribers.
    /// </summary>
    internal interface ISessionPublisher
    {
        /// <summary>
        /// Notify subscribers.
        /// </summary>
        /// <param name="deviceNotification">The notification event.</param>
        void Notify(SessionNotification deviceNotification);
    }
}
