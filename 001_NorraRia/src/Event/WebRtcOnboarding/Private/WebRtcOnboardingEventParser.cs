/*
 * Ties WebRtcOnboardingEventDto to the shared parser base through resource type
 * webrtc-onboard-service and the Default parser event type; it adds nothing else.
 */
using NorraRia.Common;
using NorraRia.Event.Private;

namespace NorraRia.Event.WebRtcOnboarding.Private
{
    internal class WebRtcOnboardingEventParser : EventDtoParserBase<WebRtcOnboardingEventDto>
    {
        public WebRtcOnboardingEventParser(IJsonSerializer jsonSerializer)
            : base(jsonSerializer)
        {
        }

        public override string ResourceType => "webrtc-onboard-service";

        public override ParserEventType ParserEventType => ParserEventType.Default;
    }
}
