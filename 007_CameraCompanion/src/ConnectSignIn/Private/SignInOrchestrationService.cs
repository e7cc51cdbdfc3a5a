/*
 * Drives the embedded-browser sign-in. InitSignInFlow creates an authentication request and
 * returns the URL to load. Browser redirect and load events go to the Chromium event processor,
 * and its notifications come back through the constructor's subscription. A ready or error
 * notification is republished as a page state; a received response is checked against the stored
 * state, its code is exchanged for tokens with the stored verifier, the tokens go to the store,
 * and Completed is published. InitSignInFlow must run before a response arrives, because the check
 * and the exchange both read the stored request.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service;
using CameraCompanion.Common.UI.Behaviors;
using ChromiumBehaviors = CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using System;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class SignInOrchestrationService : IDisposable, ISignInOrchestrationService
    {
        private readonly IOpenIdConnectService openIdConnectService;
        private readonly IAccessTokenStore accessTokenStore;
        private IDisposable? chromiumEventProcessorSubscription;
        private IChromiumEventProcessor? chromiumEventProcessor;
        private AuthenticationRequest? currentAuthenticationRequest;
        /// <summary>
        /// ReplaySubject replays earlier page states, so a view that subscribes after the page
        /// became ready still receives Ready.
        /// </summary>
        private ReplaySubject<SignInFlowPageState> signInFlowPageStateSubject = new();

        public SignInOrchestrationService(IChromiumEventProcessor chromiumEventProcessor,
            IOpenIdConnectService openIdConnectService,
            IAccessTokenStore accessTokenStore)
        {
            this.chromiumEventProcessor = chromiumEventProcessor;
            this.openIdConnectService = openIdConnectService;
            this.accessTokenStore = accessTokenStore;

            // The subscription is kept so Dispose can end it. Each notification starts an async
            // handler, and its task goes to FailOnFaulted instead of being awaited.
            chromiumEventProcessorSubscription = chromiumEventProcessor.OnNotificationObservable.Subscribe(e =>
            {
                Task task = HandleProcessorEventAsync(e);
                task.FailOnFaulted();
            });
        }

        public IObservable<SignInFlowPageState> SignInFlowPageStateChanged => signInFlowPageStateSubject;

        public Uri InitSignInFlow()
        {
            // Replaces any earlier request, so a response that carries an older attempt's state
            // fails the state check.
            currentAuthenticationRequest = openIdConnectService.CreateAuthenticationRequest();
            return currentAuthenticationRequest.AuthenticationEndpoint;
        }

        public void HandleRedirect(object obj)
        {
            // Arguments of any other type are ignored. After Dispose the processor is null and the
            // call does nothing.
            if (obj is ChromiumBehaviors.RedirectData redirectData)
            {
                chromiumEventProcessor?.ProcessRedirectData(redirectData);
            }
        }

        public void HandleLoadCompleted(object obj)
        {
            if (obj is ChromiumBehaviors.LoadCompletedData loadCompletedData)
            {
                chromiumEventProcessor?.ProcessLoadCompletedData(loadCompletedData);
            }
        }

        public void Dispose()
        {
            // Unsubscribing first keeps new notifications from reaching the handler while the
            // processor and subject are torn down. Completing the subject before it is disposed
            // lets subscribers see the stream end.
            UnsubscribeFromChromiumProcessorNotifications();
            chromiumEventProcessor?.Dispose();
            chromiumEventProcessor = null;
            signInFlowPageStateSubject?.OnCompleted();
            signInFlowPageStateSubject?.Dispose();
            signInFlowPageStateSubject = null!;
        }

        private void FireNotification(SignInFlowPageState signInFlowPageState)
        {
            Log.Debug($"Firing notification: {signInFlowPageState}");
            signInFlowPageStateSubject.OnNext(signInFlowPageState);
        }

        private async Task HandleProcessorEventAsync(ChromiumProcessorNotification processorEvent)
        {
            Log.Debug($"Received event ({processorEvent}) from Chromium event processor.");
            switch (processorEvent.State)
            {
                case AuthenticationState.SignInPageReady:
                    FireNotification(SignInFlowPageState.Ready);
                    break;
                case AuthenticationState.Error:
                    FireNotification(SignInFlowPageState.Error);
                    break;
                case AuthenticationState.AuthenticationResponseReceived:
                    await HandleAuthenticationResponseReceivedAsync(processorEvent.OpenIdResponse);
                    // Completed is published once the handler returns, whether or not tokens were
                    // stored.
                    FireNotification(SignInFlowPageState.Completed);
                    break;
                default:
                    Log.Warn($"{processorEvent} was unexpected and not handled.");
                    break;
            }
        }

        private async Task HandleAuthenticationResponseReceivedAsync(OpenIdResponse openIdResponse)
        {
            // When the state does not match the request's, the method returns early and the token
            // endpoint is never called.
            if (!IsStateValid(openIdResponse.State))
            {
                return;
            }
            ServiceResponse<TokenResponse> tokenResponse = await openIdConnectService.GetAccessTokenAsync(openIdResponse.Code, currentAuthenticationRequest.CodeChallengeInfo.CodeVerifier, CancellationToken.None);
            // If the response yields no result, a warning is logged and nothing is stored.
            if (!tokenResponse.TryGetResult(out TokenResponse? result))
            {
                Log.Warn($"Could not read the token response.");
                return;
            }
            accessTokenStore.Store(result.AccessToken, result.RefreshToken, result.ExpiresIn);
        }

        private bool IsStateValid(string state)
        {
            // Plain ordinal string equality; on a mismatch both the returned and the requested
            // values are logged.
            if (state == currentAuthenticationRequest.State)
            {
                return true;
            }
            Log.Warn($"The {state} was not the same as requested {currentAuthenticationRequest.State}.");
            return false;
        }

        private void UnsubscribeFromChromiumProcessorNotifications()
        {
            chromiumEventProcessorSubscription?.Dispose();
            chromiumEventProcessorSubscription = null;
        }
    }
}
