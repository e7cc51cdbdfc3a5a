/*
 * Tests the network share service in three cases: a share added through the share client wrapper
 * is then listed; a device whose stored attributes deny network storage lists none; and the share
 * cache is filled from the device's parameters. The first two build a container that scans only
 * the two private namespaces, plus the attribute and connectivity doubles. The third uses the full
 * program container, with a converter double that points every device at one host. Each test uses
 * its own device, so shares written in one test are not seen by another.
 */
namespace Tests.Devices
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Cameras;
    using CameraCompanion.Configuration.Caching;
    using CameraCompanion.Devices.Attributes;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.Devices.Storage.NetworkStorage;
    using CameraCompanion.Devices.Storage.NetworkStorage.ListShares;
    using CameraCompanion.Wrappers.Vapix.Param;
    using CameraCompanion.Wrappers.Vapix.Shares;
    using global::Common;
    using Telvonex.Vapix;
    using Tests.Cameras;
    using Tests.Recordings;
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
            // NewDevice makes a new serial number from a shared counter on each call, so this
            // device's host record is empty when the test starts.
            var device = DevicesContainer.NewDevice(out _);

            await container.Resolve<IShareClientWrapper>().AddNetworkShareAsync(device, new NetworkShareInfo("Office NAS", "nas.test", "video", "rec", "secret"), CancellationToken.None);
            var shares = await container.Resolve<INetworkShareService>().ListNetworkSharesAsync(device, CancellationToken.None);

            // Assert.Single checks that there is exactly one share and returns it, so shares[0] is
            // that same entry.
            Assert.Equal(("Office NAS", "nas.test"), (Assert.Single(shares).NiceName, shares[0].Address));
        }

        [Fact]
        public async Task ADeviceWithoutNetworkStorageListsNoShare()
        {
            var container = Build(networkStorage: false);
            var device = DevicesContainer.NewDevice(out _);

            // The share is added exactly as in the first test, so the networkStorage flag alone
            // explains the empty list.
            await container.Resolve<IShareClientWrapper>().AddNetworkShareAsync(device, new NetworkShareInfo("Office NAS", "nas.test", "video"), CancellationToken.None);

            Assert.Empty(await container.Resolve<INetworkShareService>().ListNetworkSharesAsync(device, CancellationToken.None));
        }

        [Fact]
        public async Task TheCachedShareOfADeviceHasItsUserName()
        {
            var camera = new Camera((SerialNumber)"ACCC8E5E0031", 0);
            var vapixDevice = new VapixDevice("share-cache-test-" + Guid.NewGuid(), 80, null);
            DevicesContainer.SetUp(vapixDevice.Address);
            var container = ProgramContainer.Build(b => b.RegisterInstance(Double<IToVapixDeviceConverter>.Answering((name, args) => vapixDevice)));
            await container.Resolve<IShareClientWrapper>().AddNetworkShareAsync(camera.Device, new NetworkShareInfo("Office NAS", "nas.test", "video", "rec", "secret"), CancellationToken.None);
            var cache = container.Resolve<INetworkShareCache>();
            // The cache object also serves as the parameter cache. It is initialized for the
            // serial number before the update below fills it.
            var parameterCache = (IDeviceParameterCache)cache;
            parameterCache.InitializeCachedValue(camera.SerialNumber);

            // As the program's parameter cache plugin fills it: from the device's answer to the cache's parameters.
            parameterCache.UpdateCachedValue(camera.SerialNumber, await container.Resolve<IParamClientWrapper>().GetParametersAsync(camera.Device, parameterCache.RequestParameters, CancellationToken.None));

            // "rec" is the user name passed to NetworkShareInfo above, so the assertion shows it
            // survived the trip through the device parameters into the cache.
            Assert.Equal("rec", (await cache.GetNetworkShareAsync(camera.SerialNumber)).UserName);
        }

        /// <summary>
        /// The doubles are registered after the assembly scan, and in Autofac the last registration
        /// of a service is the default. So Attributes and Reachable win over any scanned
        /// implementation.
        /// </summary>
        private static IContainer Build(bool networkStorage)
        {
            return DevicesContainer.Build(
                b =>
                {
                    // Local storage is always on here; only network storage changes from one test
                    // to the next.
                    b.RegisterInstance(new Attributes(true, networkStorage)).As<IDeviceAttributesStore>();
                    b.RegisterType<Reachable>().As<IConnectivityService>();
                },
                "CameraCompanion.Devices.Storage.NetworkStorage.Private",
                "CameraCompanion.Wrappers.Vapix.Shares.Private");
        }
    }
}
