using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Name;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.Recordings;
using CameraCompanion.Recordings.Export.Private.RecordingExport;
using CameraCompanion.Recordings.Export.Private.RecordingExport.Private;
using CameraCompanion.Recordings.Playback.Scheduling;
using CameraCompanion.Recordings.RecordedVideoProvider;
using CameraCompanion.Wrappers.Vapix.ExportRecording.Private;
using Common.FileSystem;
using Telvonex.Vapix;
using Telvonex.Vapix.ExportRecording;
using Telvonex.Vapix.Recordings;
using Xunit;

namespace Tests.Recordings
{
    /// <summary>
    /// Export to the recorder's own disk: each clip becomes an export job on the device (the
    /// device stand-in), and the export's result gathers the clips' results.
    /// </summary>
    [Collection("Track")]
    public class ExportServiceTests
    {
        private static readonly DateTime Start = new DateTime(2026, 12, 13, 8, 0, 0, DateTimeKind.Utc);

        [Fact]
        public async Task ExternalExportStartsAJobPerRecordingTheRecorderHolds()
        {
            var recorder = new VapixDevice("recorder-of-export-test", 80, null);
            Tests.Devices.DevicesContainer.SetUp(recorder.Address).Items<ExportRecordingProperties>("Recordings")
                .Add(new ExportRecordingProperties("held", Start, Start.AddHours(1), 1000, Telvonex.Vapix.ExportRecording.ExportFormat.Matroska));
            var camera = new Camera((global::Common.SerialNumber)"ACCC8E5E0005", 0);
            var clips = new Dictionary<Camera, IList<RecordingClip>>
            {
                [camera] = new[] { Clip(camera, "held"), Clip(camera, "not held") },
            };

            var result = await Service(recorder).ExportRecordingsAsync(clips, "/exports", null, external: true);

            Assert.Equal(ExportResult.OneOrMoreFailed, result);
            Assert.Single(DeviceHost.Of(recorder).Items<string>("ExportJobs"));
        }

        private static RecordingClip Clip(Camera camera, string recordingId) =>
            new RecordingClip(
                new Recording(recordingId, camera.Device, "SD_DISK", 1920, 1080, 30, Start, Start.AddHours(1), RecordingCategory.Motion, RecordingStatus.Stopped, false),
                Start.AddMinutes(10),
                Start.AddMinutes(20));

        private static RecordingExportService Service(VapixDevice recorder)
        {
            // The device stand-in's export client, as the program's assembly scan registers it.
            var client = (IExportRecordingClient)Activator.CreateInstance(
                typeof(IExportRecordingClient).Assembly.GetType("Telvonex.Vapix.ExportRecording.ExportRecordingClient"), true);
            var wrapper = new ExportRecordingClientWrapper(client, Double<IToVapixDeviceConverter>.Answering((name, args) => recorder));
            return new RecordingExportService(
                path => null,
                Double<IFilePlayerExporter>.Answering((name, args) => Task.FromResult(true)),
                null,
                Double<IFileSystemOperations>.Answering((name, args) => name == "EnumerateFiles" ? Enumerable.Empty<string>() : $"{args[0]}.mp4"),
                null,
                null,
                Double<IExportGroupService>.Answering((name, args) =>
                    Task.FromResult(new[] { (IReadOnlyList<Camera>)((IEnumerable<Camera>)args[0]).ToList() }.AsEnumerable())),
                null,
                Double<INameService>.Answering((name, args) => false),
                wrapper,
                Double<IExportFormatService>.Answering((name, args) => Task.FromResult(CameraCompanion.Recordings.Export.Private.RecordingExport.ExportFormat.Mp4)),
                null,
                Double<IRecordedVideoProviderService>.Answering((name, args) => Task.FromResult(new Device((global::Common.SerialNumber)"ACCC8E5E0009"))),
                Double<ICloudBridgeService>.Answering((name, args) => Task.FromResult<IReadOnlyList<CloudBridgeDevice>>(new CloudBridgeDevice[0])));
        }
    }
}
