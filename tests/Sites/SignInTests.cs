namespace Tests.Sites
{
    using System;
    using System.Collections.Specialized;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using CameraCompanion.Common.UI.Behaviors.ChromiumBehaviors;
    using CameraCompanion.ConnectSignIn;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.ConnectSignIn.OpenIdConnect.Private;
    using CameraCompanion.ConnectSignIn.Private;
    using CameraCompanion.Themes;
    using global::NorraRia.Common.Net;
    using Xunit;

    /// <summary>
    /// The sign-in's token endpoint is a fixed address in OpenIdConnectService with no setting, so it
    /// cannot be pointed at this machine: the requests stop at the HTTP client the service is handed.
    /// </summary>
    [Collection("Track")]
    public sealed class SignInTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("signin").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task RedirectWithACodeSendsTheCodeAndTheVerifierOfTheChallengeToTheTokenEndpoint()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var endpoint = new TokenEndpoint(() => throw new HttpRequestException("The vendor's endpoint is not reachable here."));
            using var signIn = new SignInOrchestrationService(new ChromiumEventProcessor(), OpenIdConnect(session, endpoint), session.Resolve<IAccessTokenStore>());
            var completed = new TaskCompletionSource<SignInFlowPageState>();
            using var subscription = signIn.SignInFlowPageStateChanged.Subscribe(new Observer(completed));

            var authorization = HttpUtility.ParseQueryString(signIn.InitSignInFlow().Query);
            var headers = new NameValueCollection { ["location"] = $"{OpenIdConnectService.CallbackRedirectUri}&code=c0de&state={authorization["state"]}" };
            signIn.HandleRedirect(new RedirectData("https://auth.example/authn/authentication/html", headers, 302));

            Assert.Equal(SignInFlowPageState.Completed, await completed.Task.WaitAsync(TimeSpan.FromSeconds(20)));
            var form = HttpUtility.ParseQueryString(endpoint.Body);
            Assert.Equal(("authorization_code", "c0de"), (form["grant_type"], form["code"]));
            Assert.Equal((authorization["client_id"], authorization["redirect_uri"]), (form["client_id"], form["redirect_uri"]));
            var challenge = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(form["code_verifier"]))).Replace('+', '-').Replace('/', '_').TrimEnd('=');
            Assert.Equal((authorization["code_challenge_method"], authorization["code_challenge"]), ("S256", challenge));
        }

        [Fact]
        public async Task RefreshRejectedAsAnInvalidGrantIsTheInvalidGrantError()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var endpoint = new TokenEndpoint(() => new HttpResponseMessage(HttpStatusCode.BadRequest) { Content = new StringContent("{\"error\":\"invalid_grant\"}") });

            var response = await OpenIdConnect(session, endpoint).RefreshAccessTokenAsync("refresh", CancellationToken.None);

            Assert.Equal(RefreshError.InvalidGrant, Assert.IsType<RefreshResponseError>(response).RefreshError);
        }

        private static OpenIdConnectService OpenIdConnect(ProgramSession session, TokenEndpoint endpoint)
        {
            // The Windows theme is read from the registry, which is not on this machine.
            session.Resolve<ISelectedThemeSetting>().Theme = CompanionTheme.Light;
            return new OpenIdConnectService(endpoint, session.Resolve<ISelectedThemeSetting>(), session.Resolve<IClientIdService>());
        }

        /// <summary>Keeps the form the service posts and answers as told.</summary>
        private sealed class TokenEndpoint : IHttpClientWrapper
        {
            private readonly Func<HttpResponseMessage> answer;

            public TokenEndpoint(Func<HttpResponseMessage> answer) => this.answer = answer;

            public string Body { get; private set; }

            public async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                Body = await request.Content.ReadAsStringAsync(cancellationToken);
                return answer();
            }
        }

        private sealed class Observer : IObserver<SignInFlowPageState>
        {
            private readonly TaskCompletionSource<SignInFlowPageState> first;

            public Observer(TaskCompletionSource<SignInFlowPageState> first) => this.first = first;

            public void OnNext(SignInFlowPageState value) => first.TrySetResult(value);

            public void OnError(Exception error) => first.TrySetException(error);

            public void OnCompleted()
            {
            }
        }
    }
}
