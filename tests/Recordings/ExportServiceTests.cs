using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Name;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using CameraCompanion.Recordings.Export.Private.RecordingExport.Private;
using CameraCompanion.Recordings.Investigation.Private.StreamTranscoding;
using CameraCompanion.Recordings.Investigation.Private.StreamTranscoding.Private;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Recordings.Scrubbing;
using CameraCompanion.Wrappers.Vapix.ExportRecording.Private;
using Common.FileSystem;
using global::NorraRia.CloudBridge;
using global::NorraRia.ProcessHelper;
using Tests.Cameras;
using Tests.Common;
using Telvonex.MediaStreaming;
using Telvonex.Vapix;
using Telvonex.Vapix.ExportRecording;
using Telvonex.Vapix.Recordings;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// Export to the recorder's own disk: each clip becomes an export job on the device (the
    /// device stand-in), and the export's result gathers the clips' results. Export to a folder:
    /// the file player goes into the folder, and each clip is exported through the file writer.
    /// </summary>
    [Collection("Track")]
    public class ExportServiceTests
    {
        private static readonly DateTime Start = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);

        [Fact]
        public async Task ExternalExportStartsAJobPerRecordingTheRecorderHolds()
        {
            var recorder = RecorderHolding("recorder-of-export-test");
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0005", 0);
            var clips = new Dictionary<Camera, IList<RecordingClip>>
            {
                [camera] = new[] { Clip(camera, "held"), Clip(camera, "not held") },
            };

            var result = await Service(recorder).ExportRecordingsAsync(clips, "/exports", null, external: true);

            Assert.Equal(ExportResult.OneOrMoreFailed, result);
            Assert.Single(DeviceHost.Of(recorder).Items<string>("ExportJobs"));
        }

        /// <summary>
        /// Each clip's export starts with the camera's communication mode from the cloud relay (the
        /// program's telemetry tells of each) and runs up to the file writer, a COM class, which
        /// .NET creates on Windows only: here each export fails there.
        /// </summary>
        [Fact]
        public async Task ExportToAFolderCopiesThePlayerAndRunsEachClipUpToTheFileWriter()
        {
            var recorder = RecorderHolding("recorder-of-folder-export-test");
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0006", 0);
            var folder = Directory.CreateTempSubdirectory("export").FullName;
            var telemetry = new TrackTests.RecordingTelemetry();
            TrackTests.StartTrack(telemetry);
            using var program = ProgramContainer.Build(builder =>
            {
                builder.RegisterInstance(Recorder(recorder)).As<IToVapixDeviceConverter>();
                builder.RegisterInstance(OneGroup()).As<IExportGroupService>();
                builder.RegisterInstance(RecordedOn()).As<IRecordedVideoProviderService>();
                builder.RegisterInstance(Mp4()).As<IExportFormatService>();
            });
            var (relay, listening) = StartRelay(program);
            try
            {
                await listening;
                await program.Resolve<ICloudBridgeService>().AddDeviceAsync("agent-1", camera.SerialNumber, "device-1", "folder-1", CancellationToken.None);

                var result = await program.Resolve<IRecordingExportService>().ExportRecordingsAsync(
                    new Dictionary<Camera, IList<RecordingClip>> { [camera] = new[] { Clip(camera, "held"), Clip(camera, "held", 30) } }, folder, null)
                    .WaitAsync(TimeSpan.FromMinutes(1));

                Assert.Equal(ExportResult.AllExportsFailed, result);
            }
            finally
            {
                relay.Kill();
                relay.WaitForExit();
                relay.Dispose();
            }

            Assert.True(System.IO.File.Exists(Path.Combine(folder, "TelvonexFilePlayerLight.exe")));
            var exports = telemetry.Events.Where(e => e.Item2 == "RecordingExport").Select(e => e.Item3).ToList();
            var started = exports.Where(e => e.TryGetValue("ExportAction", out var action) && action == "Started").ToList();
            var failed = exports.Where(e => e.ContainsKey("ExceptionType")).ToList();
            Assert.Equal(2, started.Select(e => e["UniqueExportId"]).Distinct().Count());
            Assert.All(started, e => Assert.Equal("P2P", e["CommunicationModeStatus"]));
            Assert.Equal(started.Select(e => e["UniqueExportId"]), failed.Select(e => e["UniqueExportId"]));
            Assert.All(failed, e => Assert.Contains(e.Values, v => v.Contains("MediaFileWriter.Start") && v.Contains(nameof(PlatformNotSupportedException))));
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Frame by frame: a span of the recording is read from the recorder into the transcoder, which
        /// picks its decoder by the stream's type (H.264) and hands it the span's video frames; each
        /// picture that comes out is an image, one a frame: 30 for a second at 30 fps from the recording's
        /// second frame (1/30 s after its start, in whole ticks).
        /// </summary>
        [Fact]
        public async Task FrameByFrameTheStreamsTypePicksTheDecoderWhosePicturesAreTheImages()
        {
            var recorder = RecorderHolding("recorder-of-frame-by-frame-test");
            DeviceHost.Of(recorder.Address).Items<VapixRecording>("RecordingList").Add(new VapixRecording(
                "held", "SD_DISK", "1", null, Start, Start.AddHours(1), 640, 480, 30, RecordingStatus.Stopped, false));
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0007", 0);
            var types = new List<TelvonexMediaType>();
            var frames = new List<MediaFrame>();
            using var program = DecodingFrom(recorder, types, frames);
            var secondFrame = Start.AddTicks(TimeSpan.TicksPerSecond / 30);

            var images = await program.Resolve<IStreamTranscodeService>()
                .GetImagesAsync(camera, "held", "SD_DISK", secondFrame, secondFrame.AddSeconds(1)).WaitAsync(TimeSpan.FromMinutes(1));

            Assert.Equal(VideoEncoding.H264, types.Single().VideoEncoding);
            Assert.All(frames, f => Assert.Equal(MajorFormat.Video, f.MajorFormat));
            Assert.Equal(frames.Count, images.Count);
            Assert.Equal(30, images.Count);
        }

        /// <summary>
        /// Scrubbing: the frames at a point of the recording reach the decoder with the stream's video
        /// type (H.264); the bitmap is then made by GDI+, which this machine does not have.
        /// </summary>
        [Fact]
        public async Task ScrubbingHandsTheDecoderTheFramesAtAPointWithTheStreamsType()
        {
            var recorder = RecorderHolding("recorder-of-scrubbing-test");
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0008", 0);
            var types = new List<TelvonexMediaType>();
            var frames = new List<MediaFrame>();
            using var program = DecodingFrom(recorder, types, frames);

            await Assert.ThrowsAsync<TypeInitializationException>(() => program.Resolve<IScrubbingService>()
                .TryGetBitmapAsync(camera, "held", "SD_DISK", Start.AddMinutes(10), CancellationToken.None).WaitAsync(TimeSpan.FromMinutes(1)));

            Assert.Equal(VideoEncoding.H264, types.Single().VideoEncoding);
            Assert.NotEmpty(frames);
            Assert.All(frames, f => Assert.Equal(MajorFormat.Video, f.MajorFormat));
        }

        /// <summary>
        /// The program reading recordings from the recorder. Its decoders are COM classes, which this
        /// machine does not have: here each keeps the type it is made for and the frames it is given,
        /// and gives them back as its pictures.
        /// </summary>
        private static IContainer DecodingFrom(VapixDevice recorder, IList<TelvonexMediaType> types, IList<MediaFrame> frames) =>
            ProgramContainer.Build(builder =>
            {
                builder.RegisterInstance(Recorder(recorder)).As<IToVapixDeviceConverter>();
                builder.RegisterInstance(RecordedOn()).As<IRecordedVideoProviderService>();
                // The main window's error overlay (WPF, which does not load here) shows nothing.
                builder.RegisterInstance(Double<IErrorOverlayService>.Answering((name, args) => null));
                builder.RegisterInstance(Decoder(types, frames));
            });

        private static IMediaFrameTranscoderProvider Decoder(IList<TelvonexMediaType> types, IList<MediaFrame> frames) =>
            Double<IMediaFrameTranscoderProvider>.Answering((name, args) =>
            {
                types.Add((TelvonexMediaType)args[0]);
                var output = new JpegMediaFrameTranscoder((IWriteFilter<MediaFrame>)args[2]);
                return Double<IMediaFrameTranscoder>.Answering((member, frame) =>
                {
                    if (member == nameof(IMediaFrameTranscoder.Transcode))
                    {
                        frames.Add((MediaFrame)frame[0]);
                        output.Transcode((MediaFrame)frame[0]);
                    }

                    return null;
                });
            });

        /// <summary>The cloud relay process (stubs/p2pproxy), started as CloudBridgeRunner starts it, and when it listens.</summary>
        private static (IProcessWrapper Process, Task Listening) StartRelay(IContainer program)
        {
            var process = program.Resolve<ICloudBridgeProcessProvider>().Create();
            var listening = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            process.OutputDataReceived += (sender, e) => { if (e.Data?.StartsWith("Listening") == true) listening.TrySetResult(); };
            process.Exited += (sender, e) => listening.TrySetException(new InvalidOperationException("The relay exited."));
            process.EnableRaisingEvents = true;
            Assert.True(program.Resolve<IProcessService>().TryStartProcess(process));
            process.BeginOutputReadLine();
            return (process, listening.Task.WaitAsync(TimeSpan.FromSeconds(30)));
        }

        private static RecordingClip Clip(Camera camera, string recordingId, int startMinute = 10) =>
            new RecordingClip(
                new Recording(recordingId, camera.Device, "SD_DISK", 1920, 1080, 30, Start, Start.AddHours(1), RecordingCategory.Motion, RecordingStatus.Stopped, false),
                Start.AddMinutes(startMinute),
                Start.AddMinutes(startMinute + 10));

        /// <summary>A recorder (the device stand-in) that holds an hour's recording "held".</summary>
        private static VapixDevice RecorderHolding(string address)
        {
            var recorder = new VapixDevice(address, 80, null);
            Tests.Devices.DevicesContainer.SetUp(recorder.Address).Items<ExportRecordingProperties>("Recordings")
                .Add(new ExportRecordingProperties("held", Start, Start.AddHours(1), 1000, Telvonex.Vapix.ExportRecording.ExportFormat.Matroska));
            return recorder;
        }

        /// <summary>The recorder stand-in's address for every device asked for.</summary>
        private static IToVapixDeviceConverter Recorder(VapixDevice recorder) => Double<IToVapixDeviceConverter>.Answering((name, args) => recorder);

        /// <summary>All the cameras in one export group.</summary>
        private static IExportGroupService OneGroup() => Double<IExportGroupService>.Answering((name, args) =>
            Task.FromResult(new[] { (IReadOnlyList<Camera>)((IEnumerable<Camera>)args[0]).ToList() }.AsEnumerable()));

        private static IRecordedVideoProviderService RecordedOn() =>
            Double<IRecordedVideoProviderService>.Answering((name, args) => Task.FromResult(new Device((global::Common.SerialNumber)"ACCC8E5E0009")));

        private static IExportFormatService Mp4() =>
            Double<IExportFormatService>.Answering((name, args) => Task.FromResult(CameraCompanion.Recordings.Export.Private.RecordingExport.ExportFormat.Mp4));

        private static RecordingExportService Service(VapixDevice recorder)
        {
            // The device stand-in's export client, as the program's assembly scan registers it.
            var client = (IExportRecordingClient)Activator.CreateInstance(
                typeof(IExportRecordingClient).Assembly.GetType("Telvonex.Vapix.ExportRecording.ExportRecordingClient"), true);
            var wrapper = new ExportRecordingClientWrapper(client, Recorder(recorder));
            return new RecordingExportService(
                path => null,
                Double<IFilePlayerExporter>.Answering((name, args) => Task.FromResult(true)),
                null,
                Double<IFileSystemOperations>.Answering((name, args) => name == "EnumerateFiles" ? Enumerable.Empty<string>() : $"{args[0]}.mp4"),
                null,
                null,
                OneGroup(),
                null,
                Double<INameService>.Answering((name, args) => false),
                wrapper,
                Mp4(),
                null,
                RecordedOn(),
                Double<ICloudBridgeService>.Answering((name, args) => Task.FromResult<IReadOnlyList<CloudBridgeDevice>>(new CloudBridgeDevice[0])));
        }
    }
}
