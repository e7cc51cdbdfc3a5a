using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Device.Metadata;
using CameraCompanion.EventList;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Event;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IMetadataEventNotifier
    {
        IObservable<ConnectMetadataEvent> MetadataEventReceived { get; }
    }
}
