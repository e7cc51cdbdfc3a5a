/*
 * Wraps one authentication state reported by the Chromium event processor, optionally with the
 * OpenID response. The constructor is private, so instances come only from the sign-in factory or
 * the two shared static ones, and OpenIdResponse is set only for AuthenticationResponseReceived.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.ConnectSignIn.OpenIdConnect;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class ChromiumProcessorNotification
    {
        private ChromiumProcessorNotification(AuthenticationState state, OpenIdResponse? openIdResponse)
        {
            State = state;
            OpenIdResponse = openIdResponse;
        }

        public AuthenticationState State { get; }
        public OpenIdResponse? OpenIdResponse { get; }

        public static ChromiumProcessorNotification CreateSignInNotification(OpenIdResponse openIdResponse)
        {
            Parameter.RequiresNotNull(openIdResponse, nameof(openIdResponse));

            return new ChromiumProcessorNotification(AuthenticationState.AuthenticationResponseReceived, openIdResponse);
        }

        /// <summary>
        /// Returns only the state name, which is what the orchestration service's log lines print.
        /// </summary>
        public override string ToString()
        {
            return State.ToString();
        }

        /// <summary>
        /// Neither shared instance carries a response, so every error or ready notification is the
        /// same object.
        /// </summary>
        public static ChromiumProcessorNotification Error { get; } = new ChromiumProcessorNotification(AuthenticationState.Error, null);
        public static ChromiumProcessorNotification SignInPageReady { get; } = new ChromiumProcessorNotification(AuthenticationState.SignInPageReady, null);
    }
}
