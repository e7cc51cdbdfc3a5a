/*
 * Parses device events into DeviceInfoEventDto. It shares resource type device with
 * DeviceEventDtoParser and differs only by returning the DeviceInfo parser event type.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Device.Private
{
    internal sealed class DeviceInfoEventDtoParser : EventDtoParserBase<DeviceInfoEventDto>
    {
        public DeviceInfoEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "device";

        public override ParserEventType ParserEventType => ParserEventType.DeviceInfo;
    }
}
