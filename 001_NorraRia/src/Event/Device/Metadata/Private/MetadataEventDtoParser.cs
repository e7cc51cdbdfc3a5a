/*
 * Points the shared event parser base at MetadataEventDto for resource type metadataEvent, under
 * the Default parser event type.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Device.Metadata.Private
{
    internal class MetadataEventDtoParser : EventDtoParserBase<MetadataEventDto>
    {
        public MetadataEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "metadataEvent";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
