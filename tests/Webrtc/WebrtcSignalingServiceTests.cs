namespace Tests.Webrtc
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using Microsoft.Extensions.Logging;
    using SignalingService;
    using Telvonex.Webrtc;
    using Xunit;

    /// <summary>
    /// The signaling service as WebrtcAutofacModule registers it (an internal type, so reached by
    /// name), against the signaling stand-in, with the caller's cancellation.
    /// </summary>
    public sealed class WebrtcSignalingServiceTests : IAsyncLifetime
    {
        private const string CameraId = "B8A44F3A0001";

        private readonly SignalingServer signaling = new SignalingServer();
        private readonly CameraWebServer webServer = new CameraWebServer();
        private readonly IContainer container;

        public WebrtcSignalingServiceTests()
        {
            this.signaling.AddAccessToken("valid-token");
            this.signaling.AddCamera(CameraId, this.webServer.EndPoint);

            var builder = new ContainerBuilder();
            builder.RegisterModule<WebrtcAutofacModule>();
            builder.RegisterInstance(new LoggerFactory()).As<ILoggerFactory>().SingleInstance();
            builder.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>)).SingleInstance();
            this.container = builder.Build();
        }

        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            await this.container.DisposeAsync();
            await this.signaling.DisposeAsync();
            await this.webServer.DisposeAsync();
        }

        [Fact]
        public async Task ConnectingEndsWhenCancelledWhileTheSignalServerDoesNotAnswer()
        {
            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                using var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(500));
                Task connect = ConnectAsync(Resolve(this.container), $"ws://127.0.0.1:{((IPEndPoint)silent.LocalEndpoint).Port}", cts.Token);

                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => connect.WaitAsync(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                silent.Stop();
            }
        }

        private static Type ServiceType => typeof(WebrtcAutofacModule).Assembly.GetType("Telvonex.Webrtc.Private.IWebrtcSignalingService");

        private static object Resolve(ILifetimeScope scope) => scope.Resolve(ServiceType);

        private static Task ConnectAsync(object service, string signalServerAddress, CancellationToken ct)
            => (Task)ServiceType.GetMethod("ConnectToPeerAsync").Invoke(
                service, new object[] { new Target(CameraId, "organization-1"), signalServerAddress, "valid-token", ct });
    }
}
