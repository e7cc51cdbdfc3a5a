/*
 * Holds an optional onboarding message.
 */
namespace NorraRia.Event.WebRtcOnboarding
{
    public class WebRtcOnboardingEventData
    {
        private readonly string message;

        public WebRtcOnboardingEventData(string message)
        {
            this.message = message;
        }

        /// <summary>
        /// Returns false only for a null message; any other string is handed back with true.
        /// </summary>
        public bool TryGetMessage(out string msg)
        {
            msg = message;

            return msg != null;
        }
    }
}
