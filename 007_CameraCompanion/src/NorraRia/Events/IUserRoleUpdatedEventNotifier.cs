using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Role;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IUserRoleUpdatedEventNotifier
    {
        IObservable<UserRoleUpdatedNotification> UserRoleUpdatedEvent { get; }
    }
}
