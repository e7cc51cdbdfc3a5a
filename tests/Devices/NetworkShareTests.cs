/*
 * Checks that a share added through the Vapix share wrapper is listed by the network share
 * service. It also checks that a device whose stored attributes say it lacks network storage lists
 * no share, even after one is added. Build registers an attributes double whose second argument is
 * the network storage flag, plus Reachable as the connectivity service, and passes the two share
 * namespaces.
 */
namespace Tests.Devices
{
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Devices.Attributes;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Storage.NetworkStorage;
    using CameraCompanion.Wrappers.Vapix.Shares;
    using Xunit;

    /// <summary>
    /// The network share service as the program registers it, over the Vapix share client and the
    /// device host; the device's stored attributes and the connectivity check are doubles.
    /// </summary>
    public class NetworkShareTests
    {
        [Fact]
        public async Task AShareAddedToADeviceIsListed()
        {
            var container = Build(networkStorage: true);
            var device = DevicesContainer.NewDevice(out _);

            // The share is added through the wrapper rather than the service, so the listing must
            // come from the device.
            await container.Resolve<IShareClientWrapper>().AddNetworkShareAsync(device, new NetworkShareInfo("Office NAS", "nas.test", "video", "rec", "secret"), CancellationToken.None);
            var shares = await container.Resolve<INetworkShareService>().ListNetworkSharesAsync(device, CancellationToken.None);

            // Exactly one share, whose NiceName and Address come back as they were given.
            Assert.Equal(("Office NAS", "nas.test"), (Assert.Single(shares).NiceName, shares[0].Address));
        }

        [Fact]
        public async Task ADeviceWithoutNetworkStorageListsNoShare()
        {
            var container = Build(networkStorage: false);
            var device = DevicesContainer.NewDevice(out _);

            // The same share without the credential arguments; adding goes through, but the
            // listing stays empty.
            await container.Resolve<IShareClientWrapper>().AddNetworkShareAsync(device, new NetworkShareInfo("Office NAS", "nas.test", "video"), CancellationToken.None);

            Assert.Empty(await container.Resolve<INetworkShareService>().ListNetworkSharesAsync(device, CancellationToken.None));
        }

        private static IContainer Build(bool networkStorage)
        {
            return DevicesContainer.Build(
                b =>
                {
                    // The first Attributes argument is always true; only networkStorage varies
                    // between the tests.
                    b.RegisterInstance(new Attributes(true, networkStorage)).As<IDeviceAttributesStore>();
                    b.RegisterType<Reachable>().As<IConnectivityService>();
                },
                "CameraCompanion.Devices.Storage.NetworkStorage.Private",
                "CameraCompanion.Wrappers.Vapix.Shares.Private");
        }
    }
}
