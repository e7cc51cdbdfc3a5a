/*
 * Connects FolderEventDto to the shared parser base through resource type folder and the Default
 * parser event type.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.Folder.Private
{
    internal class FolderEventDtoParser : EventDtoParserBase<FolderEventDto>
    {
        public FolderEventDtoParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "folder";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
