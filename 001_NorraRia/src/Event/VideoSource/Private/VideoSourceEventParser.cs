/*
 * Lets the shared parser base produce VideoSourceEventDto for resource type
 * video-source-inventory, under the Default parser event type; the class has no other members.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.VideoSource.Private
{
    internal class VideoSourceEventParser : EventDtoParserBase<VideoSourceEventDto>
    {
        public VideoSourceEventParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "video-source-inventory";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
