/*
 * Runs the proxy end to end on loopback. A signaling server and a camera web server start with
 * each test class instance, and the proxy is resolved from a container built like the program's. A
 * real HttpClient then sends one GET to the proxy's local port. Each test varies only the target
 * id and the access-token callbacks, then checks the status and body that come back. Together they
 * cover a working tunnel, a single token refresh after rejection, and an unreachable camera.
 */
namespace Tests.Webrtc
{
    using System;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using Microsoft.Extensions.Logging;
    using SignalingService;
    using Telvonex.Webrtc;
    using Telvonex.Webrtc.Proxy;
    using Xunit;

    /// <summary>
    /// The proxy as WebrtcAutofacModule registers it, with the logging the program supplies: a
    /// browser's request to the local port goes through signaling and a data channel tunnel to the
    /// camera's end, all on 127.0.0.1.
    /// </summary>
    public sealed class TcpWebrtcProxyTests : IAsyncLifetime
    {
        private const string CameraId = "B8A44F3A0001";
        private static readonly NetworkCredential Credential = new NetworkCredential("operator", "secret");

        private readonly SignalingServer signaling = new SignalingServer();
        private readonly CameraWebServer webServer = new CameraWebServer();
        private readonly IContainer container;

        /// <summary>
        /// Only this token and this camera id are registered with the signaling server. The other
        /// tests rely on the expired token and the second id being absent.
        /// </summary>
        public TcpWebrtcProxyTests()
        {
            this.signaling.AddAccessToken("valid-token");
            this.signaling.AddCamera(CameraId, this.webServer.EndPoint);

            var builder = new ContainerBuilder();
            builder.RegisterModule<WebrtcAutofacModule>();
            // The open generic Logger<> registration lets any ILogger<T> be resolved, each one
            // backed by the single LoggerFactory.
            builder.RegisterInstance(new LoggerFactory()).As<ILoggerFactory>().SingleInstance();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>)).SingleInstance();
            this.container = builder.Build();
        }

        /// <summary>
        /// Both servers already start in their constructors, so there is nothing to do here.
        /// </summary>
        public Task InitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// The container is left undisposed, as the program leaves its own: the part disposes what
        /// it resolves itself.
        /// </summary>
        public async Task DisposeAsync()
        {
            await this.signaling.DisposeAsync();
            await this.webServer.DisposeAsync();
        }

        [Fact]
        public async Task ForwardsAnHttpRequestThroughTheTunnelToTheCameraAndBack()
        {
            (HttpStatusCode status, string body) = await this.GetThroughProxyAsync(CameraId, () => "valid-token", () => Task.CompletedTask);

            Assert.Equal(HttpStatusCode.OK, status);
            // The camera web server returns the request line, so this body shows the request
            // crossed the tunnel unchanged.
            Assert.Equal("GET /config/network.html HTTP/1.1", body);
        }

        [Fact]
        public async Task RefreshesARejectedAccessTokenOnceAndConnects()
        {
            string accessToken = "expired-token";
            int refreshes = 0;
            // The callback changes the captured local, so the next call to the accessToken
            // delegate returns the token the server accepts.
            Func<Task> refresh = () =>
            {
                refreshes++;
                accessToken = "valid-token";
                return Task.CompletedTask;
            };

            (HttpStatusCode status, string body) = await this.GetThroughProxyAsync(CameraId, () => accessToken, refresh);

            Assert.Equal(HttpStatusCode.OK, status);
            // A single refresh shows the proxy retried once, instead of refreshing again or giving
            // up.
            Assert.Equal(1, refreshes);
        }

        [Fact]
        public async Task AnswersBadGatewayWhenSignalingReportsTheCameraUnreachable()
        {
            (HttpStatusCode status, string body) = await this.GetThroughProxyAsync("B8A44F3A0002", () => "valid-token", () => Task.CompletedTask);

            // This id was never added to the signaling server, so the proxy must answer with 502
            // and pass on the signaling message.
            Assert.Equal(HttpStatusCode.BadGateway, status);
            Assert.Contains("Target B8A44F3A0002 is not connected", body);
        }

        private async Task<(HttpStatusCode Status, string Body)> GetThroughProxyAsync(string targetId, Func<string> accessToken, Func<Task> refreshAccessToken)
        {
            // Binds to port 0 to learn a free port, then releases it for the proxy to listen on.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var parameters = new StartProxyParameters(new Target(targetId, "organization-1"), this.signaling.Address, Credential, refreshAccessToken, accessToken);
            // Bounds the proxy's run to 60 seconds so a hung proxy cannot stall the test run.
            using var proxyCts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            Task proxy = this.container.Resolve<ITcpWebrtcWebProxy>().StartProxyAsync(port, parameters, proxyCts.Token);
            try
            {
                using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}"), Timeout = TimeSpan.FromSeconds(30) };
                // Sends Credential as Basic authorization: the user name and password joined by a
                // colon, then base64-encoded.
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes($"{Credential.UserName}:{Credential.Password}")));
                using HttpResponseMessage response = await http.GetAsync("/config/network.html");
                return (response.StatusCode, await response.Content.ReadAsStringAsync());
            }
            finally
            {
                // Cancels the proxy and waits up to 30 seconds. WaitAsync throws TimeoutException
                // if the proxy has not stopped, and a faulted proxy task rethrows here; either way
                // the test fails.
                proxyCts.Cancel();
                await proxy.WaitAsync(TimeSpan.FromSeconds(30));
            }
        }
    }
}
