using System;
using System.Linq;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Organization;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IOrganizationEventNotifier : IDisposable
    {
        IObservable<OrganizationEventNotification> OrganizationEvent { get; }

        IObservable<OrganizationUserEventNotification> OrganizationUserEvent { get; }
    }
}
