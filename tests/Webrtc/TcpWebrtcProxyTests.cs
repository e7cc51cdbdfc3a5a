/*
 * The tests build an Autofac container from WebrtcAutofacModule plus logging. Each test instance
 * also runs its own signaling server and camera web server. A test starts the proxy on a free
 * loopback port with a target, the signaling address, a credential, a token refresh callback and a
 * token getter, then sends a Basic-authorized GET through it. The shared helper always cancels the
 * proxy and waits for it to end. Other tests cover a token refresh, a target that signaling
 * reports unreachable, a signal server that accepts but never answers, and a session whose
 * initialization is cancelled, reached by reflection.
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
        /// <summary>
        /// Only this id is registered with signaling; "B8A44F3A0002" is not, which gives the
        /// unreachable case.
        /// </summary>
        private const string CameraId = "B8A44F3A0001";
        /// <summary>
        /// Sent as Basic authorization by every client below and passed to the proxy in its
        /// parameters.
        /// </summary>
        private static readonly NetworkCredential Credential = new NetworkCredential("operator", "secret");

        /// <summary>
        /// Created per test instance and disposed in DisposeAsync.
        /// </summary>
        private readonly SignalingServer signaling = new SignalingServer();
        private readonly CameraWebServer webServer = new CameraWebServer();
        private readonly IContainer container;

        public TcpWebrtcProxyTests()
        {
            // Signaling accepts only this token, so "expired-token" is rejected.
            this.signaling.AddAccessToken("valid-token");
            // The tunnel for this camera ends at the web server's endpoint.
            this.signaling.AddCamera(CameraId, this.webServer.EndPoint);

            var builder = new ContainerBuilder();
            builder.RegisterModule<WebrtcAutofacModule>();
            // These registrations give the module's services the loggers they resolve.
            builder.RegisterInstance(new LoggerFactory()).As<ILoggerFactory>().SingleInstance();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>)).SingleInstance();
            this.container = builder.Build();
        }

        /// <summary>
        /// The constructor has already set everything up.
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
            // The body is the request line the camera's web server received, so the method and
            // path reached it unchanged.
            Assert.Equal("GET /config/network.html HTTP/1.1", body);
        }

        [Fact]
        public async Task RefreshesARejectedAccessTokenOnceAndConnects()
        {
            string accessToken = "expired-token";
            int refreshes = 0;
            // The getter reads the captured variable, so after this runs the next read gives
            // "valid-token".
            Func<Task> refresh = () =>
            {
                refreshes++;
                accessToken = "valid-token";
                return Task.CompletedTask;
            };

            (HttpStatusCode status, string body) = await this.GetThroughProxyAsync(CameraId, () => accessToken, refresh);

            Assert.Equal(HttpStatusCode.OK, status);
            // One rejection of the expired token leads to exactly one refresh.
            Assert.Equal(1, refreshes);
        }

        [Fact]
        public async Task AnswersBadGatewayWhenSignalingReportsTheCameraUnreachable()
        {
            (HttpStatusCode status, string body) = await this.GetThroughProxyAsync("B8A44F3A0002", () => "valid-token", () => Task.CompletedTask);

            Assert.Equal(HttpStatusCode.BadGateway, status);
            // The proxy answers with signaling's reason, naming the target.
            Assert.Contains("Target B8A44F3A0002 is not connected", body);
        }

        [Fact]
        public async Task StopsWhileTheSignalServerDoesNotAnswerAConnect()
        {
            // This listener accepts connections but never replies, so a connect to it never
            // completes.
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            // Binding port 0 and stopping gives a free port for the proxy, though another process
            // could take it before the proxy binds.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var parameters = new StartProxyParameters(new Target(CameraId, "organization-1"), $"ws://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}", Credential, () => Task.CompletedTask, () => "valid-token");
            using var proxyCts = new CancellationTokenSource();
            // Not awaited: the proxy runs until its token is cancelled.
            Task proxy = this.container.Resolve<ITcpWebrtcWebProxy>().StartProxyAsync(port, parameters, proxyCts.Token);
            using var client = new TcpClient();
            await client.ConnectAsync(IPAddress.Loopback, port);
            string credentials = Convert.ToBase64String(Encoding.ASCII.GetBytes($"{Credential.UserName}:{Credential.Password}"));
            // The request is written by hand because an HttpClient would wait for an answer that
            // never comes.
            await client.GetStream().WriteAsync(Encoding.ASCII.GetBytes($"GET / HTTP/1.1\r\nHost: 127.0.0.1\r\nAuthorization: Basic {credentials}\r\n\r\n"));

            // The proxy now waits on the signal server, which never answers; the user stops it.
            using TcpClient signalingClient = await silent.AcceptTcpClientAsync().WaitAsync(TimeSpan.FromSeconds(10));
            // Cancelling after the proxy's connection is accepted makes the cancellation land
            // while it waits on the signal server.
            proxyCts.Cancel();

            // Awaiting the task rethrows if it faulted or was cancelled, so the test needs the
            // proxy to end normally within 10 s.
            await proxy.WaitAsync(TimeSpan.FromSeconds(10));
            silent.Stop();
        }

        private async Task<(HttpStatusCode Status, string Body)> GetThroughProxyAsync(string targetId, Func<string> accessToken, Func<Task> refreshAccessToken)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var parameters = new StartProxyParameters(new Target(targetId, "organization-1"), this.signaling.Address, Credential, refreshAccessToken, accessToken);
            // The 60 s cap ends the proxy even if the request hangs.
            using var proxyCts = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            Task proxy = this.container.Resolve<ITcpWebrtcWebProxy>().StartProxyAsync(port, parameters, proxyCts.Token);
            try
            {
                using var http = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}"), Timeout = TimeSpan.FromSeconds(30) };
                http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(
                    "Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes($"{Credential.UserName}:{Credential.Password}")));
                using HttpResponseMessage response = await http.GetAsync("/config/network.html");
                // The body is read before the finally cancels the proxy.
                return (response.StatusCode, await response.Content.ReadAsStringAsync());
            }
            finally
            {
                proxyCts.Cancel();
                // An exception from the proxy here replaces the returned result and fails the
                // test.
                await proxy.WaitAsync(TimeSpan.FromSeconds(30));
            }
        }

        [Fact]
        public async Task ASessionWhoseInitializationWasCancelledIsNotReusedByTheNextConnect()
        {
            // The caller cancels just as the session starts to initialize, which the service logs.
            using var cts = new CancellationTokenSource();
            await using ILifetimeScope scope = this.container.BeginLifetimeScope(b =>
            {
                // The child scope's logging overrides the container's for what the scope builds,
                // and it cancels cts when the session logs its initialization.
                b.RegisterInstance(new LoggerFactory(new[] { new CancelOnLog("Initializing session", cts) })).As<ILoggerFactory>();
                b.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
            });
            object service = Resolve(scope);
            // ThrowsAnyAsync also accepts TaskCanceledException.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => ConnectAsync(service, this.signaling.Address, cts.Token));

            // The second connect, with no cancellation, must finish within 10 s, so the cancelled
            // session is not reused.
            await ConnectAsync(service, this.signaling.Address, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// The service is looked up by name in the module's assembly.
        /// </summary>
        private static Type ServiceType => typeof(WebrtcAutofacModule).Assembly.GetType("Telvonex.Webrtc.Private.IWebrtcSignalingService");

        private static object Resolve(ILifetimeScope scope) => scope.Resolve(ServiceType);

        /// <summary>
        /// Invoke returns the method's task, which is cast and awaited by the caller.
        /// </summary>
        private static Task ConnectAsync(object service, string signalServerAddress, CancellationToken ct)
            => (Task)ServiceType.GetMethod("ConnectToPeerAsync").Invoke(
                service, new object[] { new Target(CameraId, "organization-1"), signalServerAddress, "valid-token", ct });

        /// <summary>
        /// One instance serves as both the provider and every category's logger.
        /// </summary>
        private sealed class CancelOnLog : ILoggerProvider, ILogger
        {
            private readonly string text;
            private readonly CancellationTokenSource cts;

            public CancelOnLog(string text, CancellationTokenSource cts)
            {
                this.text = text;
                this.cts = cts;
            }

            public ILogger CreateLogger(string categoryName) => this;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                // Every message is formatted and checked; IsEnabled returns true, so every level
                // reaches this check.
                if (formatter(state, exception).Contains(this.text))
                {
                    this.cts.Cancel();
                }
            }

            public bool IsEnabled(LogLevel logLevel) => true;

            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;

            public void Dispose()
            {
            }
        }
    }
}
