/*
 * Parser for DeviceEventDto under resource type device. DeviceInfoEventDtoParser uses the same
 * string, so the Default parser event type is what sets the two apart.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Device.Private
{
    internal class DeviceEventDtoParser : EventDtoParserBase<DeviceEventDto>
    {
        public DeviceEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "device";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
