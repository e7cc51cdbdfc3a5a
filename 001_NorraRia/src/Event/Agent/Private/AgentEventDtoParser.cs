/*
 * Specializes the shared event parser base for AgentEventDto, keyed by resource type
 * communicationAgent and the Default parser event type.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Agent.Private
{
    internal class AgentEventDtoParser : EventDtoParserBase<AgentEventDto>
    {
        public AgentEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "communicationAgent";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
