/*
 * Converts EventDtos to ConnectMetadataEvents, either a whole sequence into an immutable list or
 * one item through the bool-returning Try pattern.
 */
namespace CameraCompanion.Wrappers.Connect.Event
{
    using global::NorraRia.Event;
    using CameraCompanion.EventList;
    using System.Collections.Generic;
    using System.Collections.Immutable;

    internal interface IEventDtoConverter
    {
        IImmutableList<ConnectMetadataEvent> TryConvert(IEnumerable<EventDto> eventDtos);
        bool TryConvert(EventDto eventDto, out ConnectMetadataEvent metadataEvent);
    }
}
