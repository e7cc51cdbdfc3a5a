namespace Tests.Cameras
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras.AddCameras.Items;
    using CameraCompanion.Cameras.AddCameras.Private;
    using CameraCompanion.Cameras.AddCameras.Private.AddManually;
    using CameraCompanion.Cameras.AddCameras.Private.WizardDeviceBuilders;
    using CameraCompanion.Common.Constants;
    using CameraCompanion.Common.Retries;
    using CameraCompanion.Credentials;
    using CameraCompanion.Devices;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.Name;
    using CameraCompanion.Devices.ProductInfo;
    using CameraCompanion.Devices.Webpage;
    using CameraCompanion.SetupWizard.Service;
    using CameraCompanion.Wrappers.Vapix.BasicDeviceInformation;
    using CameraCompanion.Wrappers.Vapix.Param;
    using global::Common;
    using Telvonex.Firmware.FirmwareInfo;
    using Telvonex.UI.Mvvm;
    using Telvonex.Vapix;
    using Telvonex.Vapix.TelvonexCameraAssistant;
    using Telvonex.Vapix.Users;
    using Xunit;

    public class AddDevicesTests
    {
        [Fact]
        public async Task UnlockingADeviceStoresThePasswordThatOpensIt()
        {
            var (container, item, serial) = Discovered("wiz-unlock.test", "ACCC00000001");

            await item.ContactDeviceAsync(CancellationToken.None);
            Assert.Equal((DeviceItemStatus.NoPassword, false), (item.Status, item.IsAddable));

            await item.ContactDeviceAsync(CancellationToken.None, "guess");
            Assert.Equal(DeviceItemStatus.WrongPassword, item.Status);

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
            await ((IAsyncCommand)item.ConfirmEditCommand).ExecuteAsync();

            Assert.Equal("Lobby", item.Name);
            var parameters = DeviceHost.Of("wiz-name.test").Parameters;
            Assert.Equal("Lobby", parameters["Network.Bonjour.FriendlyName"]);
            Assert.Equal("Lobby", parameters["Network.UPnP.FriendlyName"]);

            var added = item.CreateWizardDevice();
            Assert.Equal(("Lobby", "ACCC00000002", "s3cret"), (added.Name, (string)added.SerialNumber, added.Credentials.Password));
        }

        [Fact]
        public async Task ADeviceAddedByItsAddressIsKeptWithThePasswordThatOpensIt()
        {
            DeviceHost.Of("wiz-manual.test").Get<List<User>>().Add(new User(DefaultCredentials.TelvonexUserName, UserGroup.Root, true, "s3cret"));
            DeviceHost.Of("wiz-manual.test").Parameters["Properties.System.SerialNumber"] = "ACCC00000030";
            var container = ProgramContainer.Build();
            var dialog = new ManualAdd(container) { AddressText = "wiz-manual.test:8080", Password = "guess" };

            Assert.False(await dialog.OkAsync());
            Assert.True(dialog.DeviceNeedsPassword);

            dialog.Password = "s3cret";
            Assert.True(await dialog.OkAsync());
            Assert.Equal("ACCC00000030", dialog.Device.Identifier);
            Assert.Equal(8080u, container.Resolve<IIpAddressCache>().Get("ACCC00000030").Port);
            Assert.Equal("s3cret", container.Resolve<INetworkCredentialsService>().GetCredentialsOrDefault("ACCC00000030").Password);
        }

        [Fact]
        public async Task AFactoryNewDeviceAddedByItsAddressGetsItsFirstUserAndIsKeptWithIt()
        {
            DeviceHost.Of("wiz-new.test").Parameters["Properties.System.SerialNumber"] = "ACCC00000031";
            var container = ProgramContainer.Build();

            Assert.True(await new ManualAdd(container) { AddressText = "wiz-new.test" }.OkAsync());

            var root = Assert.Single(DeviceHost.Of("wiz-new.test").Get<List<User>>());
            Assert.Equal((DefaultCredentials.TelvonexUserName, DefaultCredentials.DefaultTelvonexPassword), (root.Name, root.Password));
            Assert.Equal(DefaultCredentials.DefaultTelvonexPassword, container.Resolve<INetworkCredentialsService>().GetCredentialsOrDefault("ACCC00000031").Password);
        }

        /// <summary>
        /// A speaker found at the address whose root password is s3cret, as the add-devices page
        /// lists it; the device information comes from the device itself.
        /// </summary>
        private static (IContainer, ItemViewModel, SerialNumber) Discovered(string address, string serial)
        {
            DeviceHost.Of(address).Get<List<User>>().Add(new User(DefaultCredentials.TelvonexUserName, UserGroup.Root, true, "s3cret"));
            var container = ProgramContainer.Build(b => b.RegisterType<DeviceInfoFromDevice>().As<IAddDeviceInfoRetriever>());
            var serialNumber = (SerialNumber)serial;
            container.Resolve<IIpAddressCache>().AddOrUpdate(new DeviceAddressInfo(serialNumber, 80, ProtocolScheme.Http, address));

            // The snapshot service and the dialog host need WPF; a speaker uses neither.
            var item = new ItemViewModel(
                new ItemParameters(new ConnectionInfo(80, ProtocolScheme.Http, address), serialNumber, ProductType.Speaker),
                container.Resolve<INetworkCredentialsService>(), container.Resolve<IAddDeviceInfoRetriever>(),
                container.Resolve<ISupportedDeviceService>(), container.Resolve<IUsedPasswordsLookupService>(), null, null,
                container.Resolve<IRetryService>(), container.Resolve<ICameraLimitTracker>(),
                container.Resolve<Func<DeviceWebpageServiceParameters, IDeviceWebpageService>>(), container.Resolve<IDeviceFriendlyNameService>());
            return (container, item, serialNumber);
        }

        /// <summary>The add-manually dialog's OK, without the window that closes on success.</summary>
        private sealed class ManualAdd : AddDeviceManuallyViewModel
        {
            public ManualAdd(IContainer c)
                : base(c.Resolve<IIpAddressCache>(), c.Resolve<IParamClientWrapper>(), c.Resolve<INetworkCredentialsService>(),
                    c.Resolve<IBasicDeviceInformationClientWrapper>(), c.Resolve<IUsersClient>(),
                    c.Resolve<IToNonCloudBridgeVapixDeviceConverter>(), c.Resolve<IDeviceService>())
            {
            }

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

            public async Task<AddDeviceInfo> GetAsync(SerialNumber serialNumber, NetworkCredential credential, ProductType productType, CancellationToken ct)
            {
                var connection = this.connections.Create(serialNumber);
                await this.users.ListAllUsersAsync(new VapixDevice(connection.Address, (int)connection.Port, credential), ct);
                return new AddDeviceInfo(connection, credential, serialNumber, "1.95", new HardwareId("0"), "Speaker", productType,
                    new WizardOtherDeviceBuilder(new Device(serialNumber), "Speaker", "1.95", productType, new HardwareId("0"), ImmutableArray<FirmwareDeployment>.Empty),
                    false, AcaInfo.NotSupported, null);
            }
        }
    }
}
