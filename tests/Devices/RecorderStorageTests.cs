namespace Tests.Devices
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V1;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.Nvr.Disk;
    using Telvonex.Vapix.Nvr.Poe;
    using Telvonex.Vapix.Nvr.Storage;
    using Telvonex.Vapix.Shares;
    using Tests.Sites;
    using Xunit;

    [Collection("Track")]
    public sealed class RecorderStorageTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("recorder-storage").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        /// <summary>
        /// A site's camera and recorder, as logging in to the site gives them; the camera's recording
        /// storage is set to a share on the recorder through the program's storage service.
        /// </summary>
        [Fact]
        public async Task ACameraRecordsOnAShareOfTheRecorder()
        {
            var camera = DevicesContainer.SetUp("storage-camera.test");
            camera.Parameters["Brand.ProdType"] = "Network Camera";
            camera.Parameters["Properties.NetworkShare.NetworkShare"] = "yes";
            camera.Parameters["Brand.ProdShortName"] = "M3000";
            camera.Parameters["Properties.System.HardwareID"] = "7A1";
            camera.Parameters["ImageSource.NbrOfSources"] = "1";
            camera.Parameters["Properties.Image.Resolution"] = "1920x1080,1280x720,640x360";
            camera.Parameters["Properties.Image.Format"] = "jpeg,mjpeg,h264";
            camera.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            camera.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            var recorder = DevicesContainer.SetUp("storage-recorder.test");
            recorder.Parameters["Brand.ProdType"] = "Network Video Recorder";
            recorder.Parameters["Brand.ProdShortName"] = "S3008";
            recorder.Parameters["Properties.Firmware.Version"] = "11.0.0";
            recorder.Parameters["Properties.System.HardwareID"] = "9A1";
            for (uint i = 1; i <= 8; i++)
            {
                recorder.Items<PortStatus>("PoePorts").Add(new PortStatus(i, true, "Port " + i, 15.4, null));
            }

            recorder.Save("DiskInformation", new DiskInformation(2000000, 0));
            var ct = CancellationToken.None;
            await using var session = await ProgramSession.StartAsync(dataFolder);
            await session.LogInWithDevicesAsync(("ACCC00000094", "storage-camera.test"), ("ACCC00000095", "storage-recorder.test"));
            var cameras = session.Resolve<ICameraService>();
            for (var i = 0; i < 100 && cameras.GetCamerasForDevice((global::Common.SerialNumber)"ACCC00000094").Count == 0; i++)
            {
                await Task.Delay(50);
            }

            var onCamera = Assert.Single(cameras.GetCamerasForDevice((global::Common.SerialNumber)"ACCC00000094"));

            var current = await session.Resolve<ISelectedStorageService>().GetSelectedStorageAsync(onCamera.Id).WaitAsync(TimeSpan.FromSeconds(30));
            await session.Resolve<IRecorderStorageConfigurationService>().CleanUpAndConfigureStorageAsync((global::Common.SerialNumber)"ACCC00000095", onCamera, null, 30, current, ct).WaitAsync(TimeSpan.FromSeconds(30));

            Assert.Equal("ACCC00000094", Assert.Single(recorder.Items<NvrListedNetworkShare>("NvrShares")).ShareId);
            Assert.Contains(camera.Items<NetworkShare>("NetworkShares"), s => s.Address == "storage-recorder.test" && s.IsBound);
            var storage = Assert.IsType<NetworkShareStorage>(await session.Resolve<ISelectedStorageService>().GetSelectedStorageAsync(onCamera.Id).WaitAsync(TimeSpan.FromSeconds(30)));
            Assert.Equal(("storage-recorder.test", "share_ACCC00000094"), (storage.Address, storage.NetworkShareInfo.ShareName));
        }
    }
}
