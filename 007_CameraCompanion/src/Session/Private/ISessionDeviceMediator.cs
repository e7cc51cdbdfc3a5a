using CameraCompanion.Session.Notifications;

namespace CameraCompanion.Session.Private
{
    /// <summary>
    /// A mediator publishing <see cref="Notification"/>s from the queue in a separate thread.
    /// </summary>
    internal interface ISessionDeviceMediator
    {
        /// <summary>
        /// Add a <see cref="INotification"/> to the queue to publish.
        /// </summary>
        /// <param name="deviceNotification">The notification to publish.</param>
        void Enqueue(Notification deviceNotification);
    }
}
