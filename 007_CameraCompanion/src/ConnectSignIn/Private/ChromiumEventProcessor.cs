/*
 * Turns redirect and load-completed events from the embedded sign-in browser into a stream of
 * notifications. Redirects with a 5xx status raise Error. Other redirects are checked for a
 * Location header that points at the local callback URI, and its query is parsed into a sign-in
 * notification. Load events raise Error for failed non-font loads, 5xx content or the vendor 400
 * image, and SignInPageReady when the authorize page loads. Notifications go into a ReplaySubject,
 * so a subscriber that attaches late still receives every earlier one.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.Logging;
using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using CefSharp;
using Common.Telemetry;

namespace CameraCompanion.ConnectSignIn.Private
{
    internal class ChromiumEventProcessor : IChromiumEventProcessor
    {
        /// <summary>
        /// A page URL starting with this prefix marks the sign-in form as loaded.
        /// </summary>
        private const string OauthAuthorizeIdentifier = "https://auth.example/authn/authentication/html";
        /// <summary>
        /// Loading exactly this image URL, in any letter case, is treated as the sign-in service
        /// showing its 400 page.
        /// </summary>
        private const string BadRequestPage = "https://auth.example/assets/images/vendor/400/400desktop.svg";

        #region IChromiumEventProcessor

        public IObservable<ChromiumProcessorNotification> OnNotificationObservable => notifications;

        public void ProcessRedirectData(RedirectData data)
        {
            Log.Info($"Redirect data : RequestUrl: {data.RequestUrl}, ResponseStatusCode: {data.ResponseStatusCode}.");

            // Only 5xx counts as bad, so 4xx and 3xx redirects go on to the callback check.
            if (BadStatusCode(data.ResponseStatusCode))
            {
                string message = $"Bad status code in redirect from Curity sign-in webpage. RequestUrl: {data.RequestUrl}, ResponseStatusCode: {data.ResponseStatusCode}";
                FireErrorNotification(message);
            }
            else
            {
                // A redirect that is not a parseable callback fires nothing.
                HandleCallbackRedirect(data);
            }
        }

        public void ProcessLoadCompletedData(LoadCompletedData data)
        {
            Log.Info($"Load completed data : {data}.");

            // Loads of the callback URL are skipped entirely, so their failure or status never
            // raises Error. The redirect path handles them instead.
            if (data.RequestUrl.StartsWith("https://localhost/companion?callback", StringComparison.InvariantCulture))
            {
                return;
            }

            // The checks run in order and only the first match fires. A failed font load is not an
            // error by itself but still goes through the status, 400-page and authorize checks.
            if (data.Status == UrlRequestStatus.Failed && data.RequestResourceType != ResourceType.FontResource)
            {
                string message = $"Error when loading page. {data}.";
                FireErrorNotification(message);
            }
            else if (BadStatusCode(data.ResponseStatusCode))
            {
                string message = $"Bad status code in content from Curity sign-in webpage. Data: {data}.";
                FireErrorNotification(message);
            }
            else if (data.RequestUrl.Equals(BadRequestPage, StringComparison.OrdinalIgnoreCase))
            {
                FireErrorNotification("Loaded 400 Bad Request page. " + data.RequestUrl);
            }
            else if (data.RequestUrl.StartsWith(OauthAuthorizeIdentifier, StringComparison.InvariantCulture))
            {
                FireNotification(ChromiumProcessorNotification.SignInPageReady);
            }
        }

        #endregion

        public void Dispose()
        {
            // Completing before disposing lets subscribers see the end of the stream. Clearing the
            // field makes a second Dispose do nothing.
            notifications?.OnCompleted();
            notifications?.Dispose();
            notifications = null;
        }

        #region Private Functions

        /// <summary>
        /// With no buffer size, the subject keeps and replays every notification for its whole
        /// lifetime.
        /// </summary>
        private ReplaySubject<ChromiumProcessorNotification> notifications = new ReplaySubject<ChromiumProcessorNotification>();

        /// <summary>
        /// Each guard returns false without notifying. Only a Location header that starts with the
        /// callback URI and carries both code and state fires a sign-in notification.
        /// </summary>
        private bool HandleCallbackRedirect(RedirectData redirectData)
        {
            Log.Debug("Checks if the redirect contains the callback URI.");
            if (redirectData.ResponseHeaders["location"] == null)
            {
                Log.Debug("The location is null.");
                return false;
            }

            if (!redirectData.ResponseHeaders["location"].StartsWith("https://localhost/companion?callback", StringComparison.InvariantCulture))
            {
                Log.Debug("The location doesn't have the callback identifier.");
                return false;
            }

            // The whole Location value is parsed, including the part before the query.
            if (!OpenIdResponse.TryParseQueryString(redirectData.ResponseHeaders["location"], out var openIdResponse))
            {
                Log.Debug("Could not parse response.");
                return false;
            }

            FireNotification(ChromiumProcessorNotification.CreateSignInNotification(openIdResponse));

            return true;
        }

        private void FireNotification(ChromiumProcessorNotification chromiumProcessorNotification)
        {
            Log.Debug($"Firing notification: {chromiumProcessorNotification}");
            notifications.OnNext(chromiumProcessorNotification);
        }

        private void FireErrorNotification(string message)
        {
            Log.Warn(message);
            // Errors are logged and reported to telemetry before subscribers get the Error
            // notification.
            Track.FollowUpEvent(message);
            FireNotification(ChromiumProcessorNotification.Error);
        }

        private static bool BadStatusCode(int statusCode)
        {
            // For example, 503 is bad, while 404, 302 and 0 are not.
            return statusCode >= 500;
        }

        #endregion
    }
}
