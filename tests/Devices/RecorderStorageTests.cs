/*
 * Runs a whole program session against device hosts at loopback addresses. A camera and a recorder
 * are given parameters, action templates, event topics, PoE ports and a disk, and the session logs
 * in with both. The test then drives the recorder storage dialog and the configuration service and
 * checks which storage the camera ends up with. Without the disk management API the recorder gets
 * a share named after the camera, and the camera binds a share at the recorder's address; with the
 * API the selected storage is the recorder's stream storage. A second test checks that serial
 * numbers differing only in letter case lock one device.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Immutable;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Cameras;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.Private.Configuration;
    using CameraCompanion.Devices.Storage.Private.Configuration.Recorder.RecorderStorage;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V1;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.ApiDiscovery;
    using Telvonex.Vapix.Disks;
    using Telvonex.Vapix.Nvr.Disk;
    using Telvonex.Vapix.Nvr.Poe;
    using Telvonex.Vapix.Nvr.Storage;
    using Telvonex.Vapix.Shares;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// xUnit does not run tests in the same named collection in parallel, so this class and the
    /// other Track tests run one after another.
    /// </summary>
    [Collection("Track")]
    public sealed class RecorderStorageTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so each test has its own
        /// temporary data folder, which Dispose deletes recursively.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("recorder-storage").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        /// <summary>
        /// A site's camera and recorder, as logging in to the site gives them; the camera's recording
        /// storage is set to the recorder through the storage dialog's service: a share on it, or,
        /// where the recorder has the disk management API, its own storage of the camera's stream.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public async Task ACameraRecordsOnTheRecorder(bool diskManagement)
        {
            // Each theory case has its own serial numbers and addresses, so the two runs never
            // share a host record.
            var (cameraSerial, recorderSerial) = diskManagement ? ("ACCC00000096", "ACCC00000097") : ("ACCC00000094", "ACCC00000095");
            // Both at addresses of this machine, on one network.
            var (cameraAddress, recorderAddress) = diskManagement ? ("127.0.27.6", "127.0.27.7") : ("127.0.27.4", "127.0.27.5");
            // SetUp adds the root user when the host has no users; without it the device would not
            // answer the session.
            var camera = DevicesContainer.SetUp(cameraAddress);
            foreach (var (name, value) in new[] { ("Brand.ProdType", "Network Camera"), ("Brand.ProdShortName", "M3000"), ("Properties.System.HardwareID", "7A1"), ("Properties.System.SerialNumber", cameraSerial),
                ("Properties.NetworkShare.NetworkShare", "yes"), ("ImageSource.NbrOfSources", "1"), ("Properties.Image.Resolution", "1920x1080,1280x720,640x360"),
                ("Properties.Image.Format", "jpeg,mjpeg,h264") })
            {
                camera.Parameters[name] = value;
            }

            camera.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            camera.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            var recorder = DevicesContainer.SetUp(recorderAddress);
            foreach (var (name, value) in new[] { ("Brand.ProdType", "Network Video Recorder"), ("Brand.ProdShortName", "S3008"),
                ("Properties.Firmware.Version", "11.0.0"), ("Properties.System.HardwareID", "9A1") })
            {
                recorder.Parameters[name] = value;
            }

            // Eight ports, numbered 1 to 8 and named "Port 1" to "Port 8", all with the same
            // values.
            for (uint i = 1; i <= 8; i++)
            {
                recorder.Items<PortStatus>("PoePorts").Add(new PortStatus(i, true, "Port " + i, 15.4, null));
            }

            recorder.Save("DiskInformation", new DiskInformation(2000000, 0));
            recorder.Items<Disk>("Disks").Add(new Disk("HDD_DISK", "Hard disk", DiskStatus.Mounted, DiskFileSystem.Ext4, 2000000, 2000000));
            recorder.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            recorder.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            if (diskManagement)
            {
                // Only this case lists the disk-management API on the recorder, which sends the
                // configuration down the stream storage path checked at the end.
                recorder.Items<ApiInformation>("Apis").Add(new ApiInformation("disk-management", "1.0"));
            }

            var ct = CancellationToken.None;
            await using var session = await ProgramSession.StartAsync(dataFolder);
            await session.LogInWithDevicesAsync((cameraSerial, cameraAddress), (recorderSerial, recorderAddress));
            var cameras = session.Resolve<ICameraService>();
            // The camera appears some time after the login. The loop polls up to 100 times at 50
            // ms, about 5 seconds, and Assert.Single below fails if the camera still has not
            // appeared.
            for (var i = 0; i < 100 && cameras.GetCamerasForDevice((global::Common.SerialNumber)cameraSerial).Count == 0; i++)
            {
                await Task.Delay(50);
            }

            var onCamera = Assert.Single(cameras.GetCamerasForDevice((global::Common.SerialNumber)cameraSerial));
            var storages = session.Resolve<ISelectedStorageService>();

            // Each WaitAsync bound makes a hang fail the test after 30 seconds instead of blocking
            // the run.
            var current = await storages.GetSelectedStorageAsync(onCamera.Id).WaitAsync(TimeSpan.FromSeconds(30));
            // The storage dialog offers the recorder (one that manages its disks, on the camera's network).
            var dialog = (RecorderStorageViewModel)session.Resolve<Func<StorageControlParameters, IRecorderStorageViewModel>>()(new StorageControlParameters(onCamera,
                ProductType.Camera, current, () => { }, ImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>.Empty, () => { }, () => 30, diskManagement));
            await dialog.OnLoadedAsync().WaitAsync(TimeSpan.FromSeconds(30));
            // Exactly one recorder must be offered, and it must be marked as a valid choice.
            Assert.True(Assert.Single(dialog.NvrDevices).IsValidOption);
            await session.Resolve<IRecorderStorageConfigurationService>().CleanUpAndConfigureStorageAsync((global::Common.SerialNumber)recorderSerial, onCamera, null, 30, current, ct).WaitAsync(TimeSpan.FromSeconds(30));

            var storage = await storages.GetSelectedStorageAsync(onCamera.Id).WaitAsync(TimeSpan.FromSeconds(30));
            if (diskManagement)
            {
                // In the disk management case the test ends here, since the share checks below
                // apply only to the share path.
                Assert.Equal(recorderSerial, (string)Assert.IsType<StreamStorage>(storage).NvrSerial);
                return;
            }

            // The recorder's share ID is the camera serial number, and the share name is "share_"
            // followed by that serial; for the first case that gives share_ACCC00000094.
            Assert.Equal(cameraSerial, Assert.Single(recorder.Items<NvrListedNetworkShare>("NvrShares")).ShareId);
            Assert.Contains(camera.Items<NetworkShare>("NetworkShares"), s => s.Address == recorderAddress && s.IsBound);
            var share = Assert.IsType<NetworkShareStorage>(storage);
            Assert.Equal((recorderAddress, "share_" + cameraSerial), (share.Address, share.NetworkShareInfo.ShareName));
        }

        /// <summary>
        /// The lock that the recorder's caches take on a device is held at once when its serial
        /// number is given twice, in either case.
        /// </summary>
        [Fact]
        public async Task ADeviceGivenTwiceIsLockedOnce()
        {
            // The container holds only CameraCompanion.Devices.Private. The 10-second bound turns
            // a lock that never completes into a TimeoutException rather than a hang, and the
            // handle that is returned is disposed straight away.
            var locker = DevicesContainer.Resolve<IDeviceSerialLocker>("CameraCompanion.Devices.Private");

            (await locker.LockAsync(new global::Common.SerialNumber[] { "ACCC00000098", "accc00000098" }).WaitAsync(TimeSpan.FromSeconds(10))).Dispose();
        }
    }
}
