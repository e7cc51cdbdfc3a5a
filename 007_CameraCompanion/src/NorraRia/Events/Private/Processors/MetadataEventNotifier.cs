/*
 * Converts metadata events into ConnectMetadataEvent values on MetadataEventReceived, keeping
 * those that belong to the current site. Process first applies ShouldParseEvent and only then asks
 * the converter. An event reaches subscribers only when both steps succeed.
 */
using System;
using System.Reactive.Subjects;
using NorraRia.Event;
using NorraRia.Event.Device.Metadata;
using CameraCompanion.EventList;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Event;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.NorraRia.Events.Private.Processors
{
    [SingleInstance]
    internal sealed class MetadataEventNotifier : IMetadataEventNotifier, IConnectEventProcessor, IDisposable
    {
        private readonly IEventDtoConverter eventDtoConverter;
        private readonly Subject<ConnectMetadataEvent> subject;
        private readonly ISiteService siteService;

        public MetadataEventNotifier(IEventDtoConverter eventDtoConverter, ISiteService siteService)
        {
            this.eventDtoConverter = eventDtoConverter;
            this.siteService = siteService;
            subject = new Subject<ConnectMetadataEvent>();
        }

        public IObservable<ConnectMetadataEvent> MetadataEventReceived => subject;

        public void Dispose()
        {
            subject.Dispose();
        }

        public void Process(global::NorraRia.Event.EventDto eventDto)
        {
            if (ShouldParseEvent(eventDto) && eventDtoConverter.TryConvert(eventDto, out ConnectMetadataEvent connectEvent))
            {
                subject.OnNext(connectEvent);
            }
        }

        /// <summary>
        /// Non-metadata events give false. When no site is current, every metadata event gives
        /// true. With a site, an event lacking current data gives false, otherwise it passes only
        /// when its device's folder id equals the site id. For example, with a current site whose
        /// id is S, an event whose device folder id is S passes and one with any other folder id is
        /// dropped.
        /// </summary>
        private bool ShouldParseEvent(global::NorraRia.Event.EventDto eventDto)
        {
            if (!(eventDto is MetadataEventDto metadataEvent))
            {
                return false;
            }

            if (!siteService.TryGetCurrentSite(out Site site))
            {
                return true;
            }

            if (!metadataEvent.Data.TryGetCurrent(out MetadataDataRootDto current))
            {
                return false;
            }

            return current.Device.Folder.Id == site.Id;
        }
    }
}
