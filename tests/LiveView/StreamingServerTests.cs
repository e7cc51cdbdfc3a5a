namespace Tests.LiveView
{
    using System;
    using System.Collections.Concurrent;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Cameras.VideoSourceProvider;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Media.Streaming;
    using CameraCompanion.Media.StreamingSessions;
    using CameraCompanion.Wrappers.RequestPolicy;
    using global::Common;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// The local streaming server that the video element connects to, as the program builds it:
    /// a request for a registered live connection point is answered 200 and announced, any other
    /// identifier gets 404.
    /// </summary>
    public class StreamingServerTests
    {
        [Fact]
        public async Task RegisteredConnectionPointsAreServedAndOthersAreNotFound()
        {
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterAssemblyTypes(typeof(IHttpRequestReader).Assembly).Where(t => t.Name == "HttpRequestReader").AsImplementedInterfaces();
                b.RegisterInstance(Double<ILiveViewFilterThreadService>.Answering((name, args) => Task.CompletedTask));
                b.RegisterInstance(Double<IPlaybackFilterThreadService>.Answering((name, args) => Task.CompletedTask));
            });
            var server = container.Resolve<IStreamingSessionService>();
            ((IAutoStartedPlugin)server).Start();
            var connected = new BlockingCollection<ConnectionPoint>();
            server.ClientConnected += (sender, e) => connected.Add(e.ConnectionPoint);
            var point = new LiveConnectionPoint(new MediaServerInformation(new SerialNumber("ACCC8E000020"), default), Guid.NewGuid(), null, null, null);
            server.RegisterConnectionPoint(point);

            Assert.StartsWith("HTTP/1.1 404", await RequestAsync(server, Guid.NewGuid()));
            Assert.StartsWith("HTTP/1.1 200", await RequestAsync(server, point.Identifier));
            Assert.True(connected.TryTake(out var announced, TimeSpan.FromSeconds(10)));
            Assert.Same(point, announced);
        }

        [Fact]
        public async Task ALiveSessionOfADeviceThatCannotBeReachedEndsWithNoContact()
        {
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterAssemblyTypes(typeof(IHttpRequestReader).Assembly).AsImplementedInterfaces();
                b.RegisterInstance(Double<IPlaybackFilterThreadService>.Answering((name, args) => Task.CompletedTask));

                // The camera is its own video source (the program's finder of video source providers is not in the build).
                b.RegisterInstance(Double<IVideoSourceProviderService>.Answering((name, args) => name == "GetAsync" ? Task.FromResult((SerialNumber)args[0]) : null));

                // No cloud session here, so no access token to refresh: the refresh policy runs the session once.
                var once = Type.GetType("Polly.Policy, Polly").GetMethods().First(m => m.Name == "NoOpAsync" && !m.IsGenericMethod).Invoke(null, null);
                b.RegisterInstance(Double<IRequestPolicyService>.Answering((name, args) => name == "CreateRefreshPolicy" ? once : null));
            });
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC8E000021", 80, ProtocolScheme.Http, "live-unreachable.test"));
            var server = container.Resolve<IStreamingSessionService>();
            ((IAutoStartedPlugin)server).Start();
            var errors = new BlockingCollection<StreamingSessionError>();
            server.SessionErrorOccurred += (sender, e) => errors.Add(e.Error);
            var point = new LiveConnectionPoint(new MediaServerInformation(new SerialNumber("ACCC8E000021"), default), Guid.NewGuid(), null, _ => { }, new LiveMediaConfiguration("live"));
            server.RegisterConnectionPoint(point);

            Assert.StartsWith("HTTP/1.1 200", await RequestAsync(server, point.Identifier));
            Assert.True(errors.TryTake(out var error, TimeSpan.FromSeconds(20)));
            Assert.Equal(StreamingSessionError.NoContact, error);
        }

        private static async Task<string> RequestAsync(IStreamingSessionService server, Guid identifier)
        {
            using var client = new TcpClient();
            await client.ConnectAsync(server.GetConnectionEndPoint());
            var stream = client.GetStream();
            var request = Encoding.ASCII.GetBytes($"GET /{identifier} HTTP/1.1\r\nHost: localhost\r\n\r\n");
            await stream.WriteAsync(request);
            var buffer = new byte[256];
            var read = await stream.ReadAsync(buffer);
            return Encoding.ASCII.GetString(buffer, 0, read);
        }
    }
}
