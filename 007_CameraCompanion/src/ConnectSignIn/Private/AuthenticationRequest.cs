/*
 * Holds the data of one sign-in attempt: the endpoint URI the browser opens, the PKCE challenge
 * pair and the state string. The orchestration service later compares the returned state with this
 * one and sends the verifier when it asks for tokens.
 */
using Telvonex.Core.Contracts;
using System;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class AuthenticationRequest
    {
        public AuthenticationRequest(Uri authenticationEndpoint, CodeChallengeInfo codeChallengeInfo, string state)
        {
            Parameter.RequiresNotNull(authenticationEndpoint, nameof(authenticationEndpoint));
            Parameter.RequiresNotNull(codeChallengeInfo, nameof(codeChallengeInfo));
            Parameter.RequiresNotNullOrWhiteSpace(state, nameof(state));

            AuthenticationEndpoint = authenticationEndpoint;
            CodeChallengeInfo = codeChallengeInfo;
            State = state;
        }

        public Uri AuthenticationEndpoint { get; }
        public CodeChallengeInfo CodeChallengeInfo { get; }
        public string State { get; }
    }
}
