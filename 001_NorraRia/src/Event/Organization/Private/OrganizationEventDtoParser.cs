/*
 * Binds OrganizationEventDto to the shared parser base for resource type organization with the
 * Default parser event type; the base does the parsing itself.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Organization.Private
{
    internal class OrganizationEventDtoParser : EventDtoParserBase<OrganizationEventDto>
    {
        public OrganizationEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "organization";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
