/*
 * Exposes validation requests as an observable stream of ValidationRequiredNotification values.
 */
using System;

namespace CameraCompanion.Configuration.Validators.Private.Notification
{
    internal interface IValidationRequestedNotifier
    {
        IObservable<ValidationRequiredNotification> ValidationRequested { get; }
    }
}
