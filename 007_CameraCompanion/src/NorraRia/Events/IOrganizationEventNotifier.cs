/*
 * Exposes two observable streams, one of organization events and one of organization user events,
 * with no way to publish them.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by OrganizationEventNotifier.
    /// </summary>
    internal interface IOrganizationEventNotifier
    {
        IObservable<OrganizationEventNotification> OrganizationEvent { get; }

        IObservable<OrganizationUserEventNotification> OrganizationUserEvent { get; }
    }
}
