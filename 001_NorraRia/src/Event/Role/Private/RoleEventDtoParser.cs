/*
 * Ties RoleEventDto to resource type role with the Default parser event type; the inherited base
 * does all parsing.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Role.Private
{
    internal sealed class RoleEventDtoParser : EventDtoParserBase<RoleEventDto>
    {
        public RoleEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "role";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
