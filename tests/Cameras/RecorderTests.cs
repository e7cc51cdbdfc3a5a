namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Cameras.AddCameras.Items;
    using CameraCompanion.Cameras.AddCameras.Private;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Credentials;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
    using CameraCompanion.SetupWizard;
    using CameraCompanion.SetupWizard.Finish;
    using CameraCompanion.SetupWizard.InstallCameras;
    using CameraCompanion.SetupWizard.InstallCameras.Private;
    using CameraCompanion.SetupWizard.Passphrase;
    using CameraCompanion.Sites;
    using global::Common;
    using global::Common.Mediating;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V1;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.Nvr.Disk;
    using Telvonex.Vapix.Nvr.Poe;
    using Telvonex.Vapix.Nvr.Storage;
    using Telvonex.Vapix.Shares;
    using Telvonex.Vapix.Users;
    using Tests.Devices;
    using Tests.Sites;
    using Xunit;

    [Collection("Track")]
    public sealed class RecorderTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("recorder").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        /// <summary>
        /// A recorder at 127.0.0.1 on a port of its own (where it answers HTTP, as its brand page is
        /// read over it) and a camera, as the add-devices page lists and contacts them; both then go
        /// through the setup wizard's steps (the switch to HTTPS, the new password, onboarding to the
        /// site), the camera to record on the recorder, as the storage page assigns it.
        /// </summary>
        [Fact]
        public async Task ARecorderIsContactedAndInstalledWithACamera()
        {
            var port = DeviceHost.Serve();
            var recorder = DevicesContainer.SetUp("127.0.0.1:" + port, "s3cret");
            foreach (var (name, value) in new[] { ("Properties.System.SerialNumber", "ACCC00000080"), ("Properties.System.HardwareID", "9A1"),
                ("Properties.Firmware.Version", "11.0.0"), ("Brand.Brand", "Telvonex"), ("Brand.ProdShortName", "S3008"),
                ("Brand.ProdFullName", "Telvonex S3008 Recorder"), ("Brand.ProdNbr", "S3008"), ("Brand.ProdType", "Network Video Recorder") })
            {
                recorder.Parameters[name] = value;
            }

            for (uint i = 1; i <= 8; i++)
            {
                recorder.Items<PortStatus>("PoePorts").Add(new PortStatus(i, true, "Port " + i, 15.4, null));
            }

            recorder.Save("DiskInformation", new DiskInformation(2000000, 0));
            // The camera at an address of this machine, where the agent the program installs on it answers.
            var camera = DevicesContainer.SetUp("127.0.26.5", "s3cret");
            foreach (var (name, value) in new[] { ("Properties.System.SerialNumber", "ACCC00000081"), ("Properties.System.HardwareID", "7A1"),
                ("Properties.Firmware.Version", "11.0.0"), ("Brand.ProdShortName", "M3000"), ("Brand.ProdType", "Network Camera"), ("ImageSource.NbrOfSources", "1"),
                ("Properties.Image.Resolution", "1920x1080,1280x720,640x360"), ("Properties.Image.Format", "jpeg,mjpeg,h264"),
                ("Properties.NetworkShare.NetworkShare", "yes") })
            {
                camera.Parameters[name] = value;
            }

            camera.Items<string>("ActionTemplates").Add(RecordToLocalStorage.TemplateId);
            camera.Items<Topic>("EventTopics").Add(new Topic("Storage", Namespace.Tns1, new[] { new Topic("Disruption", Namespace.Tns1) }));
            await using var c = await ProgramSession.StartAsync(this.dataFolder, replace: SetupWizardTests.ReplaceWindowsServices);
            var site = await SetupWizardTests.PrepareInstallAsync(c);
            var statuses = new List<DeviceInstallStatusNotification>();
            c.Resolve<IMediator>().DataObservable<DeviceInstallStatusNotification>().Subscribe(s => { lock (statuses) statuses.Add(s); });
            var addresses = c.Resolve<IIpAddressCache>();
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000080", (uint)port, ProtocolScheme.Http, "127.0.0.1"));
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000081", 80, ProtocolScheme.Http, "127.0.26.5"));
            var recorderItem = c.Resolve<Func<ItemParameters, IItemViewModel>>()(
                new ItemParameters(new ConnectionInfo((uint)port, ProtocolScheme.Http, "127.0.0.1"), (SerialNumber)"ACCC00000080", ProductType.PritaRo));

            await recorderItem.ContactDeviceAsync(CancellationToken.None, "s3cret");

            // The model is the short product name on the recorder's brand page.
            Assert.Equal((DeviceItemStatus.Ok, "S3008"), (recorderItem.Status, recorderItem.ModelName));
            var nvr = Assert.IsType<WizardNvr>(recorderItem.CreateWizardDevice());
            // The camera's item would also fetch its snapshot, a WPF image: the camera is read as its item reads it.
            var credentials = new NetworkCredential("root", "s3cret");
            c.Resolve<INetworkCredentialsService>().AddOrUpdate("ACCC00000081", credentials, AuthenticationMode.Digest);
            var cameraInfo = await c.Resolve<IAddDeviceInfoRetriever>().GetAsync((SerialNumber)"ACCC00000081", credentials, ProductType.Camera, CancellationToken.None);
            var wizardCamera = Assert.IsType<WizardCamera>(cameraInfo.WizardDeviceBuilder.Create("Entrance", credentials));
            wizardCamera.StorageInformationProvider = new SimpleStorageProvider(new NvrDeviceStorageInfo(nvr.NvrInfo, nvr.Name, wizardCamera.SerialNumber));

            await c.Resolve<IInstallService>().InstallDevicesAsync(new InstallDevicesParameters(ImmutableArray.Create<WizardDevice>(nvr, wizardCamera),
                ImmutableArray<WizardDevice>.Empty, DevicePassword.FromString("N3w-secret"), new Dictionary<SerialNumber, DiskEncryptionInformation>(),
                site, ImmutableArray.Create(InstallStep.SetUpRemoteCommunication, InstallStep.ConfigureDevices)), CancellationToken.None);

            Assert.Empty(statuses.Where(s => s.StatusType == StatusType.FatalError || s.StatusType == StatusType.Error).Select(s => ((string)s.SerialNumber, s.NewStatus)));
            // The recorder, reached at its HTTPS port after the switch, is the one served: it has the new password.
            Assert.Equal("N3w-secret", Assert.Single(recorder.Get<List<User>>(), u => u.Name == "root").Password);
            Assert.Equal("ACCC00000081", Assert.Single(recorder.Items<NvrListedNetworkShare>("NvrShares")).ShareId);
            Assert.Contains(camera.Items<NetworkShare>("NetworkShares"), s => s.Address == "127.0.0.1" && s.Path == "share_ACCC00000081" && s.IsBound);
            Assert.Contains(camera.Items<ActionRule>("ActionRules"), r => r.Action is RecordToLocalStorage { StorageId: "NetworkShare" });
        }
    }
}
