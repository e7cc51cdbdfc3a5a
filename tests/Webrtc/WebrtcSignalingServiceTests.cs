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

        [Fact]
        public async Task ASessionWhoseInitializationWasCancelledIsNotReusedByTheNextConnect()
        {
            // The caller cancels just as the session starts to initialize, which the service logs.
            using var cts = new CancellationTokenSource();
            await using ILifetimeScope scope = this.container.BeginLifetimeScope(b =>
            {
                b.RegisterInstance(new LoggerFactory(new[] { new CancelOnLog("Initializing session", cts) })).As<ILoggerFactory>();
                b.RegisterGeneric(typeof(Logger<>)).As(typeof(ILogger<>));
            });
            object service = Resolve(scope);
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => ConnectAsync(service, this.signaling.Address, cts.Token));

            await ConnectAsync(service, this.signaling.Address, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(10));
        }

        private static Type ServiceType => typeof(WebrtcAutofacModule).Assembly.GetType("Telvonex.Webrtc.Private.IWebrtcSignalingService");

        private static object Resolve(ILifetimeScope scope) => scope.Resolve(ServiceType);

        private static Task ConnectAsync(object service, string signalServerAddress, CancellationToken ct)
            => (Task)ServiceType.GetMethod("ConnectToPeerAsync").Invoke(
                service, new object[] { new Target(CameraId, "organization-1"), signalServerAddress, "valid-token", ct });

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
