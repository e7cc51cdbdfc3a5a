/*
 * Tests for the wizard's camera installation. They check that only cameras with supported firmware
 * are installed, that a PTZ camera is switched to answer in UTF-8, that a camera recording to a
 * recorder gets a share on it, and that auto-assign places cameras by subnet and pairing. Most
 * tests set up simulated device hosts, build the program's container, and map each serial number
 * to its host in the IP address cache so services reach cameras by serial. Camera builds a
 * WizardCamera on port 80 over HTTP with fixed credentials. Sequences records which cameras the
 * install sequence reached, and Placed exposes a camera as a slot item.
 */
namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Cameras.TiltOrientations;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Common.Delay;
    using CameraCompanion.Configuration;
    using CameraCompanion.Devices.Cache;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.NetworkSettings.NetworkAddress;
    using CameraCompanion.Devices.Nvr.System;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage;
    using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Installation;
    using CameraCompanion.Devices.Storage.SDCard;
    using CameraCompanion.SetupWizard;
    using CameraCompanion.SetupWizard.Finish;
    using CameraCompanion.SetupWizard.InstallCameras;
    using CameraCompanion.SetupWizard.InstallCameras.Private;
    using CameraCompanion.SetupWizard.InstallCameras.Private.CommonInstallSequence;
    using CameraCompanion.SetupWizard.Passphrase;
    using CameraCompanion.SetupWizard.Storage;
    using CameraCompanion.SetupWizard.Storage.Private.StorageSelection;
    using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space;
    using CameraCompanion.SetupWizard.Storage.Private.StorageSelection.Space.Slot;
    using CameraCompanion.Settings;
    using CameraCompanion.Sites;
    using CameraCompanion.Wrappers.Vapix.Param;
    using global::Common;
    using global::Common.Mediating;
    using global::Common.Settings;
    using Telvonex.Firmware.FirmwareInfo;
    using Telvonex.UI.UIDispatcher;
    using Telvonex.Vapix;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V1;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.DateAndTime;
    using Telvonex.Vapix.Disks;
    using Telvonex.Vapix.Nvr.Info;
    using Telvonex.Vapix.Nvr.Storage;
    using Telvonex.Vapix.Shares;
    using Telvonex.Vapix.Users;
    using Tests.Devices;
    using Xunit;

    public class InstallTests
    {
        [Fact]
        public async Task OnlyCamerasWhoseFirmwareIsSupportedAreInstalledOnTheSite()
        {
            // The host parameters are set before ProgramContainer.Build, so the hosts already
            // answer with these firmware versions when services query them. The test expects
            // "11.0.0" to pass the supported-firmware check and "5.00" to fail it.
            DevicesContainer.SetUp("wiz-install.test").Parameters["Properties.Firmware.Version"] = "11.0.0";
            DevicesContainer.SetUp("wiz-install-old.test").Parameters["Properties.Firmware.Version"] = "5.00";
            var c = ProgramContainer.Build();
            // Each entry maps a serial to a host name; the install looks cameras up by serial, so
            // it could not reach them without these entries.
            var addresses = c.Resolve<IIpAddressCache>();
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000040", 80, ProtocolScheme.Http, "wiz-install.test"));
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000041", 80, ProtocolScheme.Http, "wiz-install-old.test"));
            var statuses = new List<DeviceInstallStatusNotification>();
            // Notifications are added to the list as they are published, and the list is read only
            // after InstallDevicesAsync has returned.
            c.Resolve<IMediator>().DataObservable<DeviceInstallStatusNotification>().Subscribe(statuses.Add);
            var sequences = new Sequences();
            // One Sequences object is passed as the camera install sequence, the common install
            // sequence and the recorder storage service. Arguments passed as null must go unused
            // on this install path, or the test fails.
            var install = new InstallService(sequences, null, null, sequences, c.Resolve<INvrSystemService>(), null, null, null, null,
                c.Resolve<IParamClientWrapper>(), c.Resolve<IMediator>(), c.Resolve<ISupportedFirmwareService>(), sequences, null,
                c.Resolve<IVideoSourceInventoryEnabledSetting>(), null, null);
            var site = new Site("Home", "site-1", "org-1");

            // Only the ConfigureDevices step is requested, with no other devices and no disk
            // encryption entries, so the run goes through the firmware check and the camera
            // sequence.
            await install.InstallDevicesAsync(new InstallDevicesParameters(
                ImmutableArray.Create<WizardDevice>(Camera("ACCC00000040", "wiz-install.test"), Camera("ACCC00000041", "wiz-install-old.test")),
                ImmutableArray<WizardDevice>.Empty, DevicePassword.FromString("s3cret"), new Dictionary<SerialNumber, DiskEncryptionInformation>(),
                site, ImmutableArray.Create(InstallStep.ConfigureDevices)), CancellationToken.None);

            // Only the supported camera reaches SetupSequenceAsync, paired with the site it was
            // installed to; the old one is held back before the sequence.
            Assert.Equal(new[] { ("ACCC00000040", site) }, sequences.Installed);
            // The refused camera is reported as exactly one fatal error, not skipped silently, and
            // the status names the firmware as the cause.
            var refused = Assert.Single(statuses, s => s.StatusType == StatusType.FatalError);
            Assert.Equal(("ACCC00000041", DeviceInstallationStatus.FailedToUpgradeToRequiredFirmware), ((string)refused.SerialNumber, refused.NewStatus));
        }

        [Fact]
        public async Task APtzCameraIsSetToAnswerInUtf8()
        {
            // The host starts answering PTZ in ISO-8859-1, and the camera's own parameters say the
            // same, so the service sees a value it must change.
            DevicesContainer.SetUp("wiz-ptz.test").Parameters["PTZ.ResponseEncoding"] = "iso-8859-1";
            var c = ProgramContainer.Build();
            c.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo("ACCC00000042", 80, ProtocolScheme.Http, "wiz-ptz.test"));
            var camera = Camera("ACCC00000042", "wiz-ptz.test");
            camera.Parameters["PTZ.ResponseEncoding"] = "iso-8859-1";

            await c.Resolve<IPtzParametersInstallationService>().SetParametersAsync(camera, CancellationToken.None);

            // The value is read from the host and not from the camera object, which proves it was
            // written to the device.
            Assert.Equal("utf-8", DeviceHost.Of("wiz-ptz.test").Parameters["PTZ.ResponseEncoding"]);
        }

        [Fact]
        public async Task ACameraRecordingOnARecorderGetsAShareThere()
        {
            DevicesContainer.SetUp("wiz-nvr.test").Parameters["Properties.Firmware.Version"] = "11.0.0";
            // The recorder's capabilities are saved on its host before the container is built, so
            // the storage service can read them.
            DeviceHost.Of("wiz-nvr.test").Save("NvrCapabilities", new NvrCapabilities(8, 1000000));
            var c = ProgramContainer.Build();
            var addresses = c.Resolve<IIpAddressCache>();
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000060", 80, ProtocolScheme.Http, "wiz-nvr.test"));
            addresses.AddOrUpdate(new DeviceAddressInfo("ACCC00000043", 80, ProtocolScheme.Http, "wiz-nvr-camera.test"));
            var camera = Camera("ACCC00000043", "wiz-nvr-camera.test");
            // The camera's storage points at the recorder by its serial, which the address cache
            // resolves to wiz-nvr.test.
            camera.StorageInformationProvider = new SimpleStorageProvider(new NvrDeviceStorageInfo("ACCC00000060", "Recorder", null, 1000, 8));

            // The same camera instance is expected back, its storage provider now updated by the
            // service.
            var installed = await c.Resolve<INvrStorageInstallationService>().PrepareNvrStorageAndGetUpdatedCamerasAsync(ImmutableArray.Create(camera), CancellationToken.None);

            Assert.Same(camera, Assert.Single(installed));
            // Slot 0 now holds share storage on the recorder's address, named "share_" followed by
            // the camera's serial, e.g. "share_ACCC00000043".
            var share = Assert.IsType<NvrShareStorageInfo>(camera.StorageInformationProvider.Get(0)).ShareToInstall;
            Assert.Equal(("wiz-nvr.test", "share_ACCC00000043"), (share.Address, share.ShareName));
            // The recorder lists exactly one share, identified by the camera's serial. Its quota
            // was derived by the service, so the test checks only that it is positive.
            var onRecorder = Assert.Single(DeviceHost.Of("wiz-nvr.test").Items<NvrListedNetworkShare>("NvrShares"));
            Assert.Equal("ACCC00000043", onRecorder.ShareId);
            Assert.True(onRecorder.QuotaSizeMB > 0);
        }

        [Fact]
        public void AutoAssignPutsACameraOnTheRecorderInItsSubnetAndLeavesOneThatCannotPairUnassigned()
        {
            // A free slot is the program's own; the cameras are placed as the wizard places them, without the
            // snapshot fetch (its image type needs WPF).
            var dispatcher = new DispatcherService();
            // Each call makes a new empty slot; the storage spaces call this factory to fill their
            // slots.
            Func<SlotItemViewModel> slots = () => new SlotItemViewModel(null);
            var selection = new StorageSelectionViewModel(slots, dispatcher);
            var far = new NvrStorageSpaceViewModel(new NvrStorageSpaceViewModelParameters("ACCC00000050", "Far", 3, false,
                new Ipv4Info("10.1.0.5", "255.255.255.0", false)), slots, dispatcher);
            var near = new NvrStorageSpaceViewModel(new NvrStorageSpaceViewModelParameters("ACCC00000051", "Near", 1, false,
                new Ipv4Info("192.168.0.10", "255.255.255.0", false)), slots, dispatcher);
            selection.StorageSpaces.AddRange(new IStorageSpaceViewModel[] { far, near });
            selection.UnassignedItems.Add(new Placed(Camera("ACCC00000052", "192.168.0.20")));
            // This camera shares Near's subnet but requires pairing, which Placed answers through
            // WizardCamera.CanPair. The test expects it to stay unassigned.
            selection.UnassignedItems.Add(new Placed(Camera("ACCC00000053", "192.168.0.21", requirePairing: true)));

            // The command runs at once through the dispatcher service, so its results can be
            // checked on the next line.
            selection.AutoAssignCommand.Execute(null);

            Assert.Contains(near.Items, i => i.SerialNumber == "ACCC00000052");
            // Far keeps only free slots, so no camera was placed across subnets.
            Assert.DoesNotContain(far.Items, i => i.SlotType != SlotType.Free);
            Assert.Equal("ACCC00000053", (string)Assert.Single(selection.UnassignedItems).SerialNumber);
        }

        /// <summary>
        /// The address becomes the connection's host, either a name or an IPv4 address. A null
        /// capabilities argument gets a new empty DeviceCapabilities.
        /// </summary>
        private static WizardCamera Camera(string serial, string address, bool requirePairing = false, TiltOrientation orientation = TiltOrientation.Wall,
            DeviceCapabilities capabilities = null) =>
            new WizardCamera("Entrance", serial, new NetworkCredential("root", "s3cret"), new ConnectionInfo(80, ProtocolScheme.Http, address), "Camera", false, 1, "11.0.0", new HardwareId("0"),
            capabilities ?? new DeviceCapabilities(), ProductType.Camera, new NameValueCollection(), ImmutableArray<ActionRule>.Empty, ImmutableArray<NetworkShare>.Empty,
            ImmutableArray<Disk>.Empty, orientation, ImmutableArray<FirmwareDeployment>.Empty, requirePairing, true);

        /// <summary>A camera in a slot, as SlotItemViewModel.Assign places it (less the snapshot).</summary>
        private sealed class Placed : ISlotItemViewModel
        {
            private readonly WizardCamera camera;

            public Placed(WizardCamera camera) => this.camera = camera;

            public SerialNumber SerialNumber => this.camera.SerialNumber;

            public HardwareId HardwareId => this.camera.HardwareId;

            public bool RequiresPairing => this.camera.RequirePairing;

            public string Ipv4Address => this.camera.ConnectionInfo.Address;

            /// <summary>
            /// A placed camera starts as Occupied; the selection may change it.
            /// </summary>
            public SlotType SlotType { get; set; } = SlotType.Occupied;

            public bool IsHighlighted { get; set; }

            public bool IsSupported { get; set; }

            public string UnsupportedStorageMessage { get; set; }

            /// <summary>
            /// Assign, Unassign and SetUnavailable throw, so the test fails if auto-assign calls
            /// them on an item it moves.
            /// </summary>
            public void Assign(WizardCamera cameraToAssign, uint videoSourceIndex, bool lockItem) => throw new NotSupportedException();

            public void Unassign() => throw new NotSupportedException();

            public void SetUnavailable() => throw new NotSupportedException();

            /// <summary>
            /// The pairing answer comes from the camera itself, given whether the recorder supports
            /// the disk CGI.
            /// </summary>
            public PairingStatus CanBePaired(bool recorderSupportsDiskCgi) => this.camera.CanPair(recorderSupportsDiskCgi);
        }

        /// <summary>
        /// The steps before and around the camera install sequence, which this test leaves out: the
        /// common setup and the recorder storage pass the cameras on, and the sequence notes each camera it sets up.
        /// </summary>
        private sealed class Sequences : ICameraInstallSequence, ICommonInstallSequence, INvrStorageInstallationService
        {
            public List<(string, Site)> Installed { get; } = new List<(string, Site)>();

            public Task SetupSequenceAsync(Site site, WizardCamera camera, CancellationToken ct)
            {
                // The lock guards the list in case sequences for several cameras run at once.
                lock (this.Installed)
                {
                    this.Installed.Add(((string)camera.SerialNumber, site));
                }

                return Task.CompletedTask;
            }

            /// <summary>
            /// Critical setup always reports success, so no camera is stopped at that step.
            /// </summary>
            public Task<bool> TryCriticalSetupSequenceAsync(Site site, WizardCamera camera, CancellationToken ct) => Task.FromResult(true);

            public Task ConfigureDevicesAsync(IImmutableList<WizardDevice> devices, CancellationToken ct) => Task.CompletedTask;

            /// <summary>
            /// The cameras are returned unchanged, so storage preparation changes nothing in this
            /// test.
            /// </summary>
            public Task<IImmutableList<WizardCamera>> PrepareNvrStorageAndGetUpdatedCamerasAsync(IImmutableList<WizardCamera> cameras, CancellationToken ct) =>
                Task.FromResult(cameras);
        }
    }
}
