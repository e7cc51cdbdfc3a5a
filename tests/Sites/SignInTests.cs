/*
 * Two tests each start a program session in a temporary data folder, clear its stored tokens and
 * drive the sign-in flow. The first wires the request handler's Redirect and LoadCompleted streams
 * to the view model's commands and loads the login address. It then waits for the SignedIn account
 * notification and checks that the cloud takes the access token, that a refresh yields a new one,
 * and that after sign-out neither the access token nor the refresh token is accepted. The second
 * hands the flow a redirect whose state has been rewritten and expects it to complete with no
 * token stored.
 */
namespace Tests.Sites
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;
    using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors.Private;
    using CameraCompanion.ConnectSignIn;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.ConnectSignIn.Private;
    using CameraCompanion.NorraRia.Users;
    using CameraCompanion.Themes;
    using CefSharp;
    using global::Common.Mediating;
    using global::NorraRia.Common.Net;
    using Xunit;

    /// <summary>
    /// Sign-in as the sign-in view runs it, against the cloud stand-in's sign-in endpoints (set in the
    /// cloud addresses setting): the browser loads the view model's login address with the program's
    /// request handler (the browser stand-in's page loading: its WPF control does not run here), and
    /// each redirect and load reaches the view model's commands as the view's behaviour hands them on.
    /// </summary>
    [Collection("Track")]
    public sealed class SignInTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("signin").FullName;

        /// <summary>
        /// The folder is deleted recursively; the test's session has already been disposed by its
        /// await using.
        /// </summary>
        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task SignsInFromTheBrowserRefreshesAndSignsOutWithTheTokensRevoked()
        {
            // await using ends the session before Dispose removes the folder it was started on.
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var tokens = session.Resolve<IAccessTokenStore>();
            // Clearing the tokens makes the flow start signed out, so any token read later comes
            // from this sign-in.
            tokens.ClearAuthentication();
            // The Windows theme is read from the registry, which is not on this machine.
            session.Resolve<ISelectedThemeSetting>().Theme = CompanionTheme.Light;
            // RunContinuationsAsynchronously keeps the test's code after the await from running
            // inside the notification callback.
            var signedIn = new TaskCompletionSource<NorraRiaUser>(TaskCreationOptions.RunContinuationsAsynchronously);
            var signedOut = new TaskCompletionSource<NorraRiaUser>(TaskCreationOptions.RunContinuationsAsynchronously);
            // SignedIn and SignedOut go to their own sources; any other action goes to a fresh,
            // unobserved source. TrySetResult keeps only the first user for each source and
            // ignores repeats.
            using var accounts = session.Resolve<IMediator>().DataObservable<AccountChangedNotification>()
                .Subscribe(n => (n.Action == AccountChangedAction.SignedIn ? signedIn : n.Action == AccountChangedAction.SignedOut ? signedOut : new()).TrySetResult(n.NorraRiaUser));
            // The view model is built through its registered factory, with empty actions because
            // no window hosts it.
            var view = (SignInControlViewModel)session.Resolve<Func<SignInExecuteActions, ISignInControlViewModel>>()(new SignInExecuteActions(() => { }, () => { }));
            view.Enter();
            await view.EnterAsync(CancellationToken.None);
            // Both subscriptions are in place before the page load, so no redirect or completed
            // load is missed.
            var browser = session.Resolve<ICustomRequestHandler>();
            using var redirects = browser.Redirect.Subscribe(view.RedirectCommand.Execute);
            using var loads = browser.LoadCompleted.Subscribe(view.LoadCompletedCommand.Execute);

            // No browser object is passed; the request handler follows the pages and redirects.
            // Returning from the load does not mean sign-in has finished, so the test waits on the
            // notification next.
            await PageLoader.LoadAsync(null, browser, view.LoginAddress.AbsoluteUri);

            Assert.Equal("user@example.com", (await signedIn.Task.WaitAsync(TimeSpan.FromSeconds(30))).Email);
            view.Leave();
            // The first token must be accepted by the cloud before a refresh replaces it.
            Assert.True(tokens.TryGetAccessToken(out var first) && await AcceptedAsync(session, first));
            Assert.True(await session.Resolve<IOpenIdConnectRefreshService>().RefreshAsync());
            // A refresh must store a different access token, not return the same one.
            Assert.True(tokens.TryGetAccessToken(out var accessToken) && accessToken != first);
            // The refresh token is kept so its revocation can be checked after sign-out.
            Assert.True(tokens.TryGetRefreshToken(out var refreshToken));

            await session.Resolve<ISignOutService>().TrySignOutAsync();

            // The checks below run only after the SignedOut notification has arrived.
            await signedOut.Task.WaitAsync(TimeSpan.FromSeconds(30));
            Assert.False(tokens.TryGetAccessToken(out _));
            // The old access token must now be refused by the cloud, not just removed locally.
            Assert.False(await AcceptedAsync(session, accessToken));
            var refresh = await session.Resolve<IOpenIdConnectService>().RefreshAccessTokenAsync(refreshToken, CancellationToken.None);
            // Assert.IsType fails unless the refresh answer is an error, and then returns it typed
            // so its error can be compared.
            Assert.Equal(RefreshError.InvalidGrant, Assert.IsType<RefreshResponseError>(refresh).RefreshError);
        }

        [Fact]
        public async Task ACallbackWithAnotherStateThanTheSignInsGetsNoToken()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            session.Resolve<IAccessTokenStore>().ClearAuthentication();
            session.Resolve<ISelectedThemeSetting>().Theme = CompanionTheme.Light;
            var signIn = session.Resolve<ISignInOrchestrationService>();
            var completed = new TaskCompletionSource<SignInFlowPageState>(TaskCreationOptions.RunContinuationsAsynchronously);
            using var states = signIn.SignInFlowPageStateChanged.Subscribe(s => completed.TrySetResult(s));
            // With redirects off, the response keeps the 302 and its Location, which carries the
            // code and state.
            using var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
            using var authorized = await http.GetAsync(signIn.InitSignInFlow());

            // A valid code, returned with a state that is not the sign-in's.
            var location = Regex.Replace(authorized.Headers.Location.OriginalString, "state=[^&]*", "state=other");
            // Every state value is replaced, so "...?code=abc&state=xyz" becomes
            // "...?code=abc&state=other". The redirect is handed over as the browser would report
            // it.
            signIn.HandleRedirect(new RedirectData("https://auth.example/authn/authentication/html", new NameValueCollection { ["location"] = location }, 302));

            // The flow still reaches Completed, so only the empty token store shows the sign-in
            // failed.
            Assert.Equal(SignInFlowPageState.Completed, await completed.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            Assert.False(session.Resolve<IAccessTokenStore>().TryGetAccessToken(out _));
        }

        /// <summary>Whether the cloud takes the access token (a path it does not serve is then not found).</summary>
        private static async Task<bool> AcceptedAsync(ProgramSession session, string accessToken)
        {
            using var http = new HttpClient();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            // Any status other than 401 counts as accepted; with a valid token the unserved path
            // gives not found.
            return (await http.GetAsync(new Uri(session.Service.Address, "none"))).StatusCode != HttpStatusCode.Unauthorized;
        }
    }
}
