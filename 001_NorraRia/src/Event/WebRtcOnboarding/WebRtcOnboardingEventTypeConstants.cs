/*
 * Event type strings for completed and failed WebRTC onboarding events.
 */
namespace NorraRia.Event.WebRtcOnboarding
{
    public static class WebRtcOnboardingEventTypeConstants
    {
        public const string Completed = "completed";
        public const string Failed = "failed";
    }
}
