/*
 * Observable stream of received metadata events for subscribers to react to.
 */
using System;
using CameraCompanion.EventList;

namespace CameraCompanion.NorraRia.Events
{
    internal interface IMetadataEventNotifier
    {
        IObservable<ConnectMetadataEvent> MetadataEventReceived { get; }
    }
}
