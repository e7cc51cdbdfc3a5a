/*
 * Exercises SD card preparation and the SD card storage view model. The preparation tests build a
 * device container from the storage, disk, share and parameter parts, with doubles for attributes,
 * connectivity, API lookup and the IPv6 and direct-address paths. They then run PrepareSDCardAsync
 * against a host whose disk list and capabilities are set per test. A card in the wrong file
 * system must come back reformatted and mounted with cleanup parameters written, and a missing
 * card must raise PrepareStorageException. The view model test builds the program container
 * without the cloud and checks that the card's troubleshooting command calls the callback from the
 * control parameters.
 */
namespace Tests.Devices
{
    using System;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.ApplicationWindow.Error;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.Api;
    using CameraCompanion.Devices.Attributes;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Storage;
    using CameraCompanion.Devices.Storage.NetworkStorage;
    using CameraCompanion.Devices.Storage.Private.Configuration;
    using CameraCompanion.Devices.Storage.Private.Configuration.SDCard;
    using global::Common;
    using Telvonex.Vapix;
    using Telvonex.Vapix.Disks;
    using Tests.Cameras;
    using Xunit;

    /// <summary>
    /// Storage preparation as the program registers it, over the Vapix disk and parameter clients
    /// and the device host.
    /// </summary>
    public class StorageTests
    {
        [Fact]
        public async Task AnSdCardOfTheWrongFileSystemIsFormattedMountedAndCleanedUp()
        {
            var device = DevicesContainer.NewDevice(out var host);
            // The disk is mounted but vfat, while the capabilities saved next list only ext4 as
            // formattable, so preparation has to reformat. S0 matches the Storage.S0 prefix of the
            // parameters asserted below.
            host.Items<Disk>("Disks").Add(new Disk("SD_DISK", "SD card", DiskStatus.Mounted, DiskFileSystem.Vfat, 1000, 900, "S0"));
            host.Save("DiskCapabilities:SD_DISK", new DiskCapabilities(false, new[] { new FileSystemCapabilities(DiskFileSystem.Ext4, true) }));

            // The trailing 30 is passed through and appears as CleanupMaxAge = 30 in the host's
            // parameters.
            var disk = await Prepare().PrepareSDCardAsync(device, ProductType.Camera, "SD_DISK", CancellationToken.None, 30);

            Assert.Equal((DiskFileSystem.Ext4, DiskStatus.Mounted), (disk.FileSystem, disk.Status));
            // Only the end of the key is matched, so any prefix before Storage.S0 is accepted.
            Assert.Contains(host.Parameters, p => p.Key.EndsWith("Storage.S0.CleanupMaxAge", StringComparison.Ordinal) && p.Value == "30");
            Assert.Contains(host.Parameters, p => p.Key.EndsWith("Storage.S0.CleanupPolicyActive", StringComparison.Ordinal) && p.Value == "fifo");
        }

        [Fact]
        public async Task AMissingSdCardIsAStorageError()
        {
            // No disk is added to this host, so there is no SD_DISK for preparation to find.
            var device = DevicesContainer.NewDevice(out _);

            await Assert.ThrowsAsync<PrepareStorageException>(() => Prepare().PrepareSDCardAsync(device, ProductType.Camera, "SD_DISK", CancellationToken.None, 30));
        }

        [Fact]
        public void AnSdCardsTroubleshootingOpensTheStorageDialogsTroubleshooting()
        {
            var opened = false;
            var camera = new Camera(new SerialNumber("ACCC8E000001"), 0);
            var card = new StorageConfiguration(new Disk("SD_DISK", "SD card", DiskStatus.Mounted, DiskFileSystem.Ext4, 1000, 900, "S0"));
            // The dictionary maps the one card to the one camera on it, which is why Single below
            // finds exactly one SD card control. The sixth argument is the troubleshooting
            // callback that sets opened.
            var parameters = new StorageControlParameters(camera, ProductType.Camera, null, () => { },
                ImmutableDictionary<StorageConfiguration, IImmutableList<Camera>>.Empty.Add(card, ImmutableList.Create(camera)), () => opened = true, () => 30, true);
            // The view model comes from the container's factory delegate, so apart from the two
            // error doubles it gets the program's own dependencies, resolved without the cloud.
            var sdCards = (SDCardStorageControlViewModel)ProgramContainer.Build(b =>
            {
                // The main window's error overlay and error dialogs (WPF, which does not load here) show nothing.
                b.RegisterInstance(Tests.Recordings.Double<IErrorOverlayService>.Answering((name, args) => null));
                b.RegisterInstance(Tests.Recordings.Double<IConfigurationErrorHandler>.Answering((name, args) => null));
            }).WithoutCloud().Resolve<Func<StorageControlParameters, ISDCardStorageControlViewModel>>()(parameters);

            ((SDCardControlViewModel)sdCards.SDCardControlViewModels.Single()).TroubleshootingCommand.Execute(null);

            Assert.True(opened);
        }

        private static IPrepareStorageService Prepare()
        {
            // The lambda adds the doubles this service needs, next to the program parts named by
            // the four namespace strings.
            return DevicesContainer.Build(
                b =>
                {
                    b.RegisterInstance(new Attributes(true, false)).As<IDeviceAttributesStore>();
                    b.RegisterType<Reachable>().As<IConnectivityService>();
                    b.RegisterType<NoApis>().As<IApiService>();
                    b.RegisterType<Unused>().As<IIpv6DeviceStorageService>().As<IToNonCloudBridgeVapixDeviceConverter>();
                },
                "CameraCompanion.Devices.Storage.Private",
                "CameraCompanion.Wrappers.Vapix.Disks.Private",
                "CameraCompanion.Wrappers.Vapix.Shares.Private",
                "CameraCompanion.Wrappers.Vapix.Param").Resolve<IPrepareStorageService>();
        }

        /// <summary>
        /// Test double of what an SD card's preparation never reaches: IPv6 shares and the direct
        /// (not cloud-bridged) device address.
        /// </summary>
        private sealed class Unused : IIpv6DeviceStorageService, IToNonCloudBridgeVapixDeviceConverter
        {
            /// <summary>
            /// Every member throws NotSupportedException, so any call from SD card preparation into
            /// these paths fails the test.
            /// </summary>
            public Task<NetworkShareInfo> PrepareDeviceAndCreateIpv6NetworkShareInfoAsync(Device device, NetworkShareInfo networkShareInfo, CancellationToken ct) => throw new NotSupportedException();

            public Task<string> TryEnableIpv6AndWaitForDeviceAsync(Device device, CancellationToken ct) => throw new NotSupportedException();

            public Task<bool> TryEnableIpV6Async(Device device, CancellationToken ct) => throw new NotSupportedException();

            public VapixDevice ToVapixDevice(ConnectionInfo connectionInfo, NetworkCredential credentials) => throw new NotSupportedException();
        }
    }
}
