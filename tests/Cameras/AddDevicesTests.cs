/*
 * Tests for adding devices. Each test sets up a simulated device host by address with DeviceHost
 * and builds the program's Autofac container, sometimes replacing registrations. It maps the
 * device's serial to that address in the IIpAddressCache, then drives either a listed item's view
 * model or the add-manually dialog. It asserts on the item's status, the credentials and used
 * passwords stored, and the parameters and users that reach the host. DeviceInfoFromDevice is
 * registered in place of the device information retriever so that a password is checked against
 * the host's user list.
 */
namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras.AddCameras.Items;
    using CameraCompanion.Cameras.AddCameras.Private;
    using CameraCompanion.Cameras.AddCameras.Private.AddManually;
    using CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Common.Delay;
    using CameraCompanion.Common.Retries;
    using CameraCompanion.Credentials;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Webpage;
    using CameraCompanion.SetupWizard;
    using CameraCompanion.SetupWizard.InstallCameras;
    using CameraCompanion.SetupWizard.Passphrase;
    using CameraCompanion.SetupWizard.Service;
    using CameraCompanion.SetupWizard.Finish;
    using CameraCompanion.Wrappers.Connect.Devices;
    using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
    using CameraCompanion.Wrappers.Vapix.Param;
    using global::Common;
    using Telvonex.Firmware.FirmwareInfo;
    using Telvonex.UI.Mvvm;
    using Telvonex.Vapix;
    using Telvonex.Vapix.TelvonexCameraAssistant;
    using Telvonex.Vapix.Users;
    using Tests.Sites;
    using Xunit;

    /// <summary>
    /// xUnit never runs test classes that share a named collection in parallel with each other, so
    /// these tests run one at a time alongside every class marked "Track".
    /// </summary>
    [Collection("Track")]
    public sealed class AddDevicesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own empty folder, and
        /// Dispose deletes it with everything in it.
        /// </summary>
        private readonly string dataFolder = Directory.CreateTempSubdirectory("add-devices").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task UnlockingADeviceStoresThePasswordThatOpensIt()
        {
            // The host at this address has a root user whose password is s3cret, and the item
            // lists it under the given serial.
            var (container, item, serial) = Discovered("wiz-unlock.test", "ACCC00000001");

            // With no password the item reports NoPassword and cannot be added.
            await item.ContactDeviceAsync(CancellationToken.None);
            Assert.Equal((DeviceItemStatus.NoPassword, false), (item.Status, item.IsAddable));

            // The retriever's user listing is made with the wrong credential, and the item ends in
            // WrongPassword.
            await item.ContactDeviceAsync(CancellationToken.None, "guess");
            Assert.Equal(DeviceItemStatus.WrongPassword, item.Status);

            // Only the password the host accepts makes the item addable. It is then stored as the
            // credential for the serial and recorded among the used passwords.
            await item.ContactDeviceAsync(CancellationToken.None, "s3cret");
            Assert.Equal((DeviceItemStatus.Ok, true), (item.Status, item.IsAddable));
            Assert.Equal("s3cret", container.Resolve<INetworkCredentialsService>().GetCredentialsOrDefault(serial).Password);
            Assert.True(container.Resolve<IUsedPasswordsLookupService>().ContainsPassword("s3cret"));
        }

        [Fact]
        public async Task ANewNameReachesTheDeviceAndTheWizardAddsItUnderThatName()
        {
            var (_, item, _) = Discovered("wiz-name.test", "ACCC00000002");
            await item.ContactDeviceAsync(CancellationToken.None, "s3cret");

            item.PendingName = "Lobby";
            // Awaiting the command through IAsyncCommand makes the rename finish before the
            // assertions run.
            await ((IAsyncCommand)item.ConfirmEditCommand).ExecuteAsync();

            Assert.Equal("Lobby", item.Name);
            // The rename is checked on the device itself, where both friendly-name parameters must
            // now hold the new name.
            var parameters = DeviceHost.Of("wiz-name.test").Parameters;
            Assert.Equal("Lobby", parameters["Network.Bonjour.FriendlyName"]);
            Assert.Equal("Lobby", parameters["Network.UPnP.FriendlyName"]);

            // The wizard device carries the item's current name, the serial and the password that
            // opened it.
            var added = item.CreateWizardDevice();
            Assert.Equal(("Lobby", "ACCC00000002", "s3cret"), (added.Name, (string)added.SerialNumber, added.Credentials.Password));
        }

        /// <summary>
        /// A device listed under the name discovery found is added under it, and installed to the
        /// site under it: the wizard's remote communication step, at the cloud and its relay.
        /// </summary>
        [Fact]
        public async Task ADiscoveredDeviceKeepsItsNameThroughAddingAndInstalling()
        {
            // DelayService is replaced with NoWait, so any waits the install step makes finish at
            // once.
            await using var session = await ProgramSession.StartAsync(dataFolder, replace: b =>
            {
                b.RegisterType<DeviceInfoFromDevice>().As<IAddDeviceInfoRetriever>();
                b.RegisterType<ConfigureCamerasTests.NoWait>().As<IDelayService>();
            });
            // The site and the relay are set up before the install step runs against them.
            var site = await session.CreateCurrentSiteAsync("Home");
            await session.StartRelayAsync();
            // The folder the agents are downloaded to, which the first download makes.
            Directory.CreateDirectory(CameraCompanion.ApplicationUtilities.ApplicationPaths.Applications);
            // The item is listed with the name discovery found, and no rename follows, so the name
            // must survive on its own.
            var item = Item(session.Resolve<ILifetimeScope>(), "127.0.30.1", "ACCC00000003", "Lobby speaker");
            var host = DeviceHost.Of("127.0.30.1");
            // The host reports the same serial and firmware version (1.95) that
            // DeviceInfoFromDevice returns.
            host.Parameters["Properties.System.SerialNumber"] = "ACCC00000003";
            host.Parameters["Properties.Firmware.Version"] = "1.95";

            await item.ContactDeviceAsync(CancellationToken.None, "s3cret");
            Assert.Equal("Lobby speaker", item.Name);
            // Only the SetUpRemoteCommunication step runs, for this single device, with no other
            // devices and no disk-encryption entries.
            await session.Resolve<IInstallService>().InstallDevicesAsync(new InstallDevicesParameters(ImmutableArray.Create(item.CreateWizardDevice()),
                ImmutableArray<WizardDevice>.Empty, DevicePassword.FromString("s3cret"), new Dictionary<SerialNumber, DiskEncryptionInformation>(),
                site, ImmutableArray.Create(InstallStep.SetUpRemoteCommunication)), CancellationToken.None);

            // Assert.Single fails unless the cloud lists exactly one device for the site, and that
            // device must keep the discovered name.
            var atCloud = Assert.Single(await session.Resolve<IDevicesClientWrapper>().TryGetDevicesAsync(site.Id, CancellationToken.None));
            Assert.Equal(("ACCC00000003", "Lobby speaker"), ((string)atCloud.SerialNumber, atCloud.Name));
        }

        [Fact]
        public async Task ADeviceAddedByItsAddressIsKeptWithThePasswordThatOpensIt()
        {
            // The host has a root user with password s3cret and reports the serial the dialog
            // should find.
            DeviceHost.Of("wiz-manual.test").Get<List<User>>().Add(new User(DefaultCredentials.TelvonexUserName, UserGroup.Root, true, "s3cret"));
            DeviceHost.Of("wiz-manual.test").Parameters["Properties.System.SerialNumber"] = "ACCC00000030";
            var container = ProgramContainer.Build();
            // The port typed after the colon must be kept: the check below expects 8080 in the
            // address cache, not the default.
            var dialog = new ManualAdd(container) { AddressText = "wiz-manual.test:8080", Password = "guess" };

            // A refused password makes OK return false and marks the dialog as needing a password,
            // rather than failing silently.
            Assert.False(await dialog.OkAsync());
            Assert.True(dialog.DeviceNeedsPassword);

            dialog.Password = "s3cret";
            // On success the device is identified by the serial the host reports, its port is
            // cached, and the password is stored under that serial.
            Assert.True(await dialog.OkAsync());
            Assert.Equal("ACCC00000030", dialog.Device.Identifier);
            Assert.Equal(8080u, container.Resolve<IIpAddressCache>().Get("ACCC00000030").Port);
            Assert.Equal("s3cret", container.Resolve<INetworkCredentialsService>().GetCredentialsOrDefault("ACCC00000030").Password);
        }

        [Fact]
        public async Task AFactoryNewDeviceAddedByItsAddressGetsItsFirstUserAndIsKeptWithIt()
        {
            // No user is added to this host, so it starts with an empty user list.
            DeviceHost.Of("wiz-new.test").Parameters["Properties.System.SerialNumber"] = "ACCC00000031";
            var container = ProgramContainer.Build();

            // OK succeeds even though no password is given.
            Assert.True(await new ManualAdd(container) { AddressText = "wiz-new.test" }.OkAsync());

            // The dialog must create exactly one user on the host, root with the default name and
            // password, and store that same password for the serial.
            var root = Assert.Single(DeviceHost.Of("wiz-new.test").Get<List<User>>());
            Assert.Equal((DefaultCredentials.TelvonexUserName, DefaultCredentials.DefaultTelvonexPassword), (root.Name, root.Password));
            Assert.Equal(DefaultCredentials.DefaultTelvonexPassword, container.Resolve<INetworkCredentialsService>().GetCredentialsOrDefault("ACCC00000031").Password);
        }

        private static (IContainer, ItemViewModel, SerialNumber) Discovered(string address, string serial)
        {
            // DeviceInfoFromDevice is registered so the item checks passwords against the host.
            var container = ProgramContainer.Build(b => b.RegisterType<DeviceInfoFromDevice>().As<IAddDeviceInfoRetriever>());
            return (container, Item(container, address, serial), (SerialNumber)serial);
        }

        /// <summary>
        /// A speaker found at the address whose root password is s3cret, as the add-devices page
        /// lists it (with the name discovery found, if any); the device information comes from the
        /// device itself.
        /// </summary>
        private static ItemViewModel Item(ILifetimeScope container, string address, string serial, string name = null)
        {
            // Each call appends another root user to the host's list, so every test passes its own
            // address.
            DeviceHost.Of(address).Get<List<User>>().Add(new User(DefaultCredentials.TelvonexUserName, UserGroup.Root, true, "s3cret"));
            var serialNumber = (SerialNumber)serial;
            // The cache entry maps the serial to this host at port 80 over HTTP, so lookups by
            // serial reach it.
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(serialNumber, 80, ProtocolScheme.Http, address));

            // The snapshot service and the dialog host need WPF; a speaker uses neither.
            return new ItemViewModel(
                new ItemParameters(new ConnectionInfo(80, ProtocolScheme.Http, address), serialNumber, ProductType.Speaker, name),
                container.Resolve<INetworkCredentialsService>(), container.Resolve<IAddDeviceInfoRetriever>(),
                container.Resolve<ISupportedDeviceService>(), container.Resolve<IUsedPasswordsLookupService>(), null, null,
                container.Resolve<IRetryService>(), container.Resolve<ICameraLimitTracker>(),
                container.Resolve<Func<DeviceWebpageServiceParameters, IDeviceWebpageService>>(), container.Resolve<IDeviceFriendlyNameService>());
        }

        /// <summary>The add-manually dialog's OK, without the window that closes on success.</summary>
        private sealed class ManualAdd : AddDeviceManuallyViewModel
        {
            /// <summary>
            /// The base constructor gets its services from the container the test built, so the
            /// credentials and address cache it writes are the ones the test then reads.
            /// </summary>
            public ManualAdd(IContainer c)
                : base(c.Resolve<IIpAddressCache>(), c.Resolve<IParamClientWrapper>(), c.Resolve<INetworkCredentialsService>(),
                    c.Resolve<IBasicDeviceInformationClientWrapper>(), c.Resolve<IUsersClient>(),
                    c.Resolve<IToNonCloudBridgeVapixDeviceConverter>(), c.Resolve<IDeviceService>())
            {
            }

            /// <summary>
            /// OnOkAsync is exposed so a test can await it and read whether the add succeeded.
            /// </summary>
            public Task<bool> OkAsync() => this.OnOkAsync();
        }

        /// <summary>
        /// Stands in for the camera/recorder information retrievers that are not in the build: it
        /// asks the device with the given credentials, which refuses wrong ones.
        /// </summary>
        private sealed class DeviceInfoFromDevice : IAddDeviceInfoRetriever
        {
            private readonly IConnectionInfoProvider connections;
            private readonly IUsersClient users;

            public DeviceInfoFromDevice(IConnectionInfoProvider connections, IUsersClient users)
            {
                this.connections = connections;
                this.users = users;
            }

            /// <summary>
            /// The user listing is made only to test the credential, and its result is discarded.
            /// The information returned is fixed: firmware 1.95, hardware id 0, model Speaker, no
            /// firmware deployments and no camera assistant support, whatever the device reports.
            /// </summary>
            public async Task<AddDeviceInfo> GetAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct)
            {
                var connection = this.connections.Create(serialNumber);
                // The address and port come from the connection created for the serial; the port
                // is cast to int for VapixDevice.
                await this.users.ListAllUsersAsync(new VapixDevice(connection.Address, (int)connection.Port, credential), ct);
                return new AddDeviceInfo(connection, credential, serialNumber, "1.95", new HardwareId("0"), "Speaker", productType,
                    new WizardOtherDeviceBuilder(new Device(serialNumber), "Speaker", "1.95", productType, new HardwareId("0"), ImmutableArray<FirmwareDeployment>.Empty),
                    false, AcaInfo.NotSupported, null);
            }
        }
    }
}
