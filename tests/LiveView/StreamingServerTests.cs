/*
 * Runs the program's local streaming server over real TCP connections. Each test builds the
 * program container with the HTTP request reader registered, and replaces the filter-thread
 * services it does not use with doubles that return completed tasks. It starts the server as an
 * auto-started plugin, registers a live or playback connection point, and connects with a raw HTTP
 * GET of that point's identifier. RequestAsync reads only the start of the response, while
 * FramesAsync skips the header and decodes the binary frames that follow. Live sessions find their
 * device through the IP address cache, and playback reads its recording from a recorder host.
 */
namespace Tests.LiveView
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Text;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Cameras.VideoSourceProvider;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Media.Streaming;
    using CameraCompanion.Media.StreamingSessions;
    using CameraCompanion.Wrappers.RequestPolicy;
    using global::Common;
    using Telvonex.MediaStreaming;
    using Telvonex.MediaStreaming.Protocols.Http;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ExportRecording;
    using Telvonex.Vapix.Recordings;
    using Tests.Cameras;
    using Tests.Recordings;
    using Xunit;

    /// <summary>
    /// The local streaming server that the video element connects to, as the program builds it:
    /// a request for a registered live connection point is answered 200 and announced, any other
    /// identifier gets 404; a session sends its camera's or recording's frames (from the device
    /// stand-ins) after the response.
    /// </summary>
    public class StreamingServerTests
    {
        [Fact]
        public async Task RegisteredConnectionPointsAreServedAndOthersAreNotFound()
        {
            var container = ProgramContainer.Build(b =>
            {
                // Only the class named HttpRequestReader is taken from that assembly; the other
                // builds register every type in it.
                b.RegisterAssemblyTypes(typeof(IHttpRequestReader).Assembly).Where(t => t.Name == "HttpRequestReader").AsImplementedInterfaces();
                b.RegisterInstance(Double<ILiveViewFilterThreadService>.Answering((name, args) => Task.CompletedTask));
                b.RegisterInstance(Double<IPlaybackFilterThreadService>.Answering((name, args) => Task.CompletedTask));
            });
            var server = container.Resolve<IStreamingSessionService>();
            ((IAutoStartedPlugin)server).Start();
            // The BlockingCollection lets the test wait up to 10 seconds for ClientConnected,
            // which may be raised after the response has arrived.
            var connected = new BlockingCollection<ConnectionPoint>();
            server.ClientConnected += (sender, e) => connected.Add(e.ConnectionPoint);
            var point = new LiveConnectionPoint(new MediaServerInformation(new SerialNumber("ACCC8E000020"), default), Guid.NewGuid(), null, null, null);
            server.RegisterConnectionPoint(point);

            // A fresh Guid was never registered and gets 404. The registered point's identifier
            // gets 200, and the same instance must be announced.
            Assert.StartsWith("HTTP/1.1 404", await RequestAsync(server, Guid.NewGuid()));
            Assert.StartsWith("HTTP/1.1 200", await RequestAsync(server, point.Identifier));
            Assert.True(connected.TryTake(out var announced, TimeSpan.FromSeconds(10)));
            Assert.Same(point, announced);
        }

        [Fact]
        public async Task ALiveSessionOfADeviceThatCannotBeReachedEndsWithNoContact()
        {
            // No host is set up at this address in this test, so the session cannot reach the
            // device.
            var server = LiveServer("ACCC8E000021", "live-unreachable.test");
            var errors = new BlockingCollection<StreamingSessionError>();
            server.SessionErrorOccurred += (sender, e) => errors.Add(e.Error);
            var point = new LiveConnectionPoint(new MediaServerInformation(new SerialNumber("ACCC8E000021"), default), Guid.NewGuid(), null, _ => { }, new LiveMediaConfiguration("live"));
            server.RegisterConnectionPoint(point);

            Assert.StartsWith("HTTP/1.1 200", await RequestAsync(server, point.Identifier));
            // The response is still 200. The failure arrives afterwards as a SessionErrorOccurred,
            // which is awaited for up to 20 seconds.
            Assert.True(errors.TryTake(out var error, TimeSpan.FromSeconds(20)));
            Assert.Equal(StreamingSessionError.NoContact, error);
        }

        [Fact]
        public async Task ALiveSessionOfAHeldCameraCarriesItsMediaTypesThenItsFramesAtItsFrameRateAndGivesTheViewItsTransformation()
        {
            // The camera is mounted upside down: its image is rotated by 180 degrees.
            DeviceHost.Of("live-held.test").Parameters["Image.I0.Appearance.Rotation"] = "180";
            var server = LiveServer("ACCC8E000022", "live-held.test");
            var transformations = new BlockingCollection<CameraCompanion.Media.Streaming.VideoInformation>();
            var dataRates = new ConcurrentQueue<DataRate>();
            // The two callbacks feed the collections the asserts read. A frame rate of 20 means
            // one frame every 1000 / 20 = 50 ms, and the gap between frames[3] and frames[4] must
            // equal that.
            var point = new LiveConnectionPoint(new MediaServerInformation(new SerialNumber("ACCC8E000022"), default), Guid.NewGuid(), transformations.Add, dataRates.Enqueue, new CustomLiveMediaConfiguration("live", frameRate: 20));
            server.RegisterConnectionPoint(point);

            var frames = await FramesAsync(server, point.Identifier, 5);

            // One configuration frame and one media-types frame come before the samples, so
            // frames[2] is the first sample and holds the host's first camera image.
            Assert.Equal(new[] { MajorFormat.Configuration, MajorFormat.MediaTypes, MajorFormat.MediaSample, MajorFormat.MediaSample, MajorFormat.MediaSample }, frames.Select(f => f.Format));
            Assert.Equal(TimeSpan.FromMilliseconds(50), frames[4].Time - frames[3].Time);
            Assert.StartsWith("live-held.test camera 1", Encoding.UTF8.GetString(frames[2].Data));
            Assert.Contains(dataRates, rate => rate.CurrentDataRate > 0);
            Assert.True(transformations.TryTake(out var transformation, TimeSpan.FromSeconds(10)));
            // A 180-degree rotation is the 3×3 matrix that negates x and y: rows (-1,0,0),
            // (0,-1,0), (0,0,1).
            Assert.Equal(new double[] { -1, 0, 0, 0, -1, 0, 0, 0, 1 }, transformation.VideoTransformationMatrix);
        }

        [Fact]
        public async Task ARecordingIsPlayedFromAPointInItsSpanWithTheFrameInEffectThereThenItsFramesInTimeOrder()
        {
            var start = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);
            // The recorder host lists a two-second recording named rec, both as an export
            // recording and in its recording list on SD_DISK. The frame times asserted below are
            // 100 ms apart.
            Tests.Devices.DevicesContainer.SetUp("recorder-of-playback.test").Items<ExportRecordingProperties>("Recordings").Add(new ExportRecordingProperties("rec", start, start.AddSeconds(2), 0, ExportFormat.Matroska));
            DeviceHost.Of("recorder-of-playback.test").Items<VapixRecording>("RecordingList").Add(new VapixRecording("rec", "SD_DISK", "1", null, start, start.AddSeconds(2), 640, 480, 10, RecordingStatus.Stopped, false));
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterAssemblyTypes(typeof(IHttpRequestReader).Assembly).AsImplementedInterfaces();
                b.RegisterInstance(Double<ILiveViewFilterThreadService>.Answering((name, args) => Task.CompletedTask));
            });
            var recorder = new SerialNumber("ACCC8E000032");
            // Maps the recorder's serial to the host address on port 80 over HTTP, so the playback
            // session can reach it.
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(recorder, 80, ProtocolScheme.Http, "recorder-of-playback.test"));
            var server = container.Resolve<IStreamingSessionService>();
            ((IAutoStartedPlugin)server).Start();
            // Playback starts 250 ms into the recording and lasts 1.75 s, which ends at the
            // recording's two-second mark.
            var configuration = new PlaybackConfiguration("rec", new Device(recorder), "SD_DISK", start.AddMilliseconds(250), TimeSpan.FromSeconds(1.75), TimeSpan.Zero);
            var point = new PlaybackConnectionPoint(new MediaServerInformation(recorder, default), Guid.NewGuid(), _ => { }, configuration, 0, 10);
            server.RegisterConnectionPoint(point);

            // 21 frames: configuration, media types, 18 video frames and one frame after them.
            var frames = await FramesAsync(server, point.Identifier, 21);

            Assert.Equal(new[] { MajorFormat.Configuration, MajorFormat.MediaTypes }, frames.Take(2).Select(f => f.Format));
            var video = frames.Skip(2).Take(18).ToList();
            Assert.All(video, f => Assert.Equal(MajorFormat.Video, f.Format));
            // The recording's frame at 200 ms is in effect at the start, which it is shown at.
            Assert.StartsWith("rec frame 2", Encoding.UTF8.GetString(video[0].Data));
            // Frames lie every 100 ms. The frame at 200 ms is in effect at 250 ms and is stamped
            // with the start, so the times run 250, 300, 400 … 1900 ms, that is max(250, 100·i)
            // for i from 2 to 19.
            Assert.Equal(Enumerable.Range(2, 18).Select(i => start.AddMilliseconds(Math.Max(250, 100 * i))), video.Select(f => f.Time));
            // After the last video frame, the 21st frame decodes as MajorFormat.Unknown.
            Assert.Equal(MajorFormat.Unknown, frames[20].Format);
        }

        /// <summary>The program's streaming server, started, with a camera at an address.</summary>
        private static IStreamingSessionService LiveServer(string serialNumber, string address)
        {
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterAssemblyTypes(typeof(IHttpRequestReader).Assembly).AsImplementedInterfaces();
                b.RegisterInstance(Double<IPlaybackFilterThreadService>.Answering((name, args) => Task.CompletedTask));

                // The camera is its own video source (the program's finder of video source providers is not in the build).
                b.RegisterInstance(Double<IVideoSourceProviderService>.Answering((name, args) => name == "GetAsync" ? Task.FromResult((SerialNumber)args[0]) : null));

                // No cloud session here, so no access token to refresh: the refresh policy runs the session once.
                var once = Type.GetType("Polly.Policy, Polly").GetMethods().First(m => m.Name == "NoOpAsync" && !m.IsGenericMethod).Invoke(null, null);
                // CreateRefreshPolicy returns that Polly no-op policy, which runs the wrapped
                // action a single time; every other call on this double returns null.
                b.RegisterInstance(Double<IRequestPolicyService>.Answering((name, args) => name == "CreateRefreshPolicy" ? once : null));
            });
            // This cache entry is how the live session finds the device's address.
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(serialNumber, 80, ProtocolScheme.Http, address));
            var server = container.Resolve<IStreamingSessionService>();
            ((IAutoStartedPlugin)server).Start();
            return server;
        }

        /// <summary>The first frames the server sends for a session, as the stream writer writes them after the response.</summary>
        private static async Task<List<(MajorFormat Format, DateTime Time, byte[] Data)>> FramesAsync(IStreamingSessionService server, Guid identifier, int count)
        {
            using var client = new TcpClient();
            await client.ConnectAsync(server.GetConnectionEndPoint());
            var stream = client.GetStream();
            // A 20-second read timeout makes a stalled stream fail the read instead of hanging the
            // test.
            stream.ReadTimeout = 20000;
            await stream.WriteAsync(Encoding.ASCII.GetBytes($"GET /{identifier} HTTP/1.1\r\nHost: localhost\r\n\r\n"));
            var header = new List<byte>();
            // Reads the HTTP response one byte at a time up to the blank line that ends the
            // header, so no frame bytes are consumed with it.
            while (header.Count < 4 || Encoding.ASCII.GetString(header.ToArray(), header.Count - 4, 4) != "\r\n\r\n")
            {
                header.Add((byte)stream.ReadByte());
            }

            var reader = new BinaryReader(stream);
            return Enumerable.Range(0, count).Select(_ =>
            {
                // Each frame is an Int32 format, a Boolean that is read and dropped, an Int64 tick
                // count taken as UTC, and an Int32 length followed by that many data bytes.
                // BinaryReader reads them little-endian.
                var format = (MajorFormat)reader.ReadInt32();
                reader.ReadBoolean();
                var time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
                return (format, time, reader.ReadBytes(reader.ReadInt32()));
            }).ToList();
        }

        private static async Task<string> RequestAsync(IStreamingSessionService server, Guid identifier)
        {
            using var client = new TcpClient();
            await client.ConnectAsync(server.GetConnectionEndPoint());
            var stream = client.GetStream();
            var request = Encoding.ASCII.GetBytes($"GET /{identifier} HTTP/1.1\r\nHost: localhost\r\n\r\n");
            await stream.WriteAsync(request);
            // A single read of up to 256 bytes is enough for the status line that the callers
            // check with StartsWith.
            var buffer = new byte[256];
            var read = await stream.ReadAsync(buffer);
            return Encoding.ASCII.GetString(buffer, 0, read);
        }
    }
}
