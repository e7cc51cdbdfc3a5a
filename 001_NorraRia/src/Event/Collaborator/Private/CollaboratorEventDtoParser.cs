/*
 * Binds CollaboratorEventDto to the shared parser base under resource type collaborator and the
 * Default parser event type. This class adds only these two keys to the base.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Collaborator.Private
{
    internal class CollaboratorEventDtoParser : EventDtoParserBase<CollaboratorEventDto>
    {
        public CollaboratorEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "collaborator";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
