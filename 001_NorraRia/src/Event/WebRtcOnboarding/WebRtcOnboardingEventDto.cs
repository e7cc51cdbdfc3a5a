/*
 * Typed WebRTC onboarding event. The eleven shared fields go to EventDto, and the message payload
 * sits directly in Data, with no EventData wrapper and no Required attribute.
 */
using System;

namespace NorraRia.Event.WebRtcOnboarding
{
    public class WebRtcOnboardingEventDto : EventDto
    {
        /// <summary>
        /// Data is the only member this type adds; it takes the payload object as given, which may
        /// be null.
        /// </summary>
        public WebRtcOnboardingEventDto(
            string action,
            string eventType,
            DateTime timestamp,
            string version,
            EventAdditionalDto additional,
            string correlationId,
            string organizationId,
            DateTime receivedTimestamp,
            string resourceType,
            string sourceEventId,
            string userHid,
            WebRtcOnboardingEventData data)
            : base(
                action,
                eventType,
                timestamp,
                version,
                additional,
                correlationId,
                organizationId,
                receivedTimestamp,
                resourceType,
                sourceEventId,
                userHid)
        {
            Data = data;
        }

        public WebRtcOnboardingEventData Data { get; }
    }
}
