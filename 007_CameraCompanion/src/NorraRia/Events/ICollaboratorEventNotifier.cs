using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Collaborator;
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events.Notifications;

namespace CameraCompanion.NorraRia.Events
{
    internal interface ICollaboratorEventNotifier : IDisposable
    {
        IObservable<CollaboratorEventNotification> CollaboratorEvent { get; }
    }
}
