/*
 * Ties FirmwareUpgradeEventDto to resource type firmwareInstall and the Default parser event type;
 * the base class does the parsing.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Firmware.Private
{
    internal class FirmwareUpgradeEventDtoParser : EventDtoParserBase<FirmwareUpgradeEventDto>
    {
        public FirmwareUpgradeEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "firmwareInstall";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
