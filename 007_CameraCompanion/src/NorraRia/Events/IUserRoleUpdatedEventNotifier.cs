/*
 * Observable stream of user role updated notifications for any subscriber that needs them.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IUserRoleUpdatedEventNotifier
    {
        IObservable<UserRoleUpdatedNotification> UserRoleUpdatedEvent { get; }
    }
}
