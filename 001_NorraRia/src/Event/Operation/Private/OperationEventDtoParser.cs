/*
 * Points the shared parser base at OperationEventDto for resource type operation, under the
 * Default parser event type; it adds no logic of its own.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Operation.Private
{
    internal class OperationEventDtoParser : EventDtoParserBase<OperationEventDto>
    {
        public OperationEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "operation";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
