using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Common.Constants;
using CameraCompanion.SignOut;
using CameraCompanion.Sites;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IEventStreamErrorReporter
    {
        IObservable<EventStreamErrorNotification> StatusChanged { get; }
    }
}
