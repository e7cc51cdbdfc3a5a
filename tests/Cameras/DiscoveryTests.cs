/*
 * Checks that the discovery service merges what two search protocols report. The same fixed
 * devices are announced through both the SSDP and the Bonjour search, and the test checks that
 * each device is reported once under an upper-case identifier, with its address and port stored in
 * the address cache.
 */
namespace Tests.Cameras
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Autofac;
    using CameraCompanion.Devices.DeviceConnection;
    using CameraCompanion.SetupWizard.Discovery;
    using CameraCompanion.SetupWizard.Discovery.Private.Bonjour;
    using CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery;
    using Xunit;

    public class DiscoveryTests
    {
        [Fact]
        public async Task ADeviceBothProtocolsAnnounceIsListedOnceAndReachableAtItsAddress()
        {
            // The camera's identifier is lower-case and it is announced by both services, yet the
            // assertions expect it once and in upper case.
            var camera = new DiscoveredDevice("accc00000010", "wiz-found.test", 80, "Entrance", DeviceType.GenericTelvonexDevice);
            var recorder = new DiscoveredDevice("ACCC00000011", "wiz-recorder.test", 8080, "Recorder", DeviceType.PritaRo);
            var container = ProgramContainer.Build(b =>
            {
                b.RegisterInstance(new Network(camera, recorder)).As<ISsdpService>();
                b.RegisterInstance(new Network(camera)).As<IBonjourService>();
            });

            // ConcurrentBag accepts adds from more than one thread.
            var found = new ConcurrentBag<DiscoveredDevice>();
            await container.Resolve<IDiscoveryService>().GetDevicesAsync(found.Add, CancellationToken.None);

            // The bag has no fixed order, so identifiers are sorted before comparing.
            Assert.Equal(new[] { "ACCC00000010", "ACCC00000011" }, found.Select(d => d.Identifier).OrderBy(i => i));
            var cache = container.Resolve<IIpAddressCache>();
            Assert.Equal("wiz-found.test", cache.Get("ACCC00000010").Address);
            Assert.Equal(8080u, cache.Get("ACCC00000011").Port);
        }

        /// <summary>The devices that answer a search on the network.</summary>
        private sealed class Network : ISsdpService, IBonjourService
        {
            private readonly DiscoveredDevice[] devices;

            public Network(params DiscoveredDevice[] devices)
            {
                this.devices = devices;
            }

            /// <summary>
            /// Every device is reported synchronously through progress before the task completes.
            /// The search options and the token are ignored.
            /// </summary>
            public Task SearchAsync(Action<DiscoveredDevice> progress, IImmutableList<DeviceType> searchOptions, CancellationToken ct)
            {
                Array.ForEach(this.devices, progress);
                return Task.CompletedTask;
            }
        }
    }
}
