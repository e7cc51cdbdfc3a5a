/*
 * Exposes CollaboratorEventNotification values as an observable that callers subscribe to; the
 * interface offers no way to publish them.
 */
using System;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    /// <summary>
    /// Implemented by CollaboratorEventNotifier.
    /// </summary>
    internal interface ICollaboratorEventNotifier
    {
        IObservable<CollaboratorEventNotification> CollaboratorEvent { get; }
    }
}
