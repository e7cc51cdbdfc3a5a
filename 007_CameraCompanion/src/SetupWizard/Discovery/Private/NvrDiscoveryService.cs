/*
 * Runs a Bonjour-only NVR search for at most eight seconds, purely for its side effect. The
 * discovery service writes each seen device's address into the IP address cache before any
 * filtering. The callback therefore does nothing. The linked token still lets the caller stop the
 * search earlier.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.SetupWizard.Discovery.Private
{
    internal class NvrDiscoveryService : INvrDiscoveryService
    {
        private static readonly TimeSpan CancelDiscoverySearchTimeout = TimeSpan.FromSeconds(8);
        private readonly IDiscoveryService discoveryService;

        public NvrDiscoveryService(IDiscoveryService discoveryService)
        {
            this.discoveryService = discoveryService;
        }

        public async Task UpdateCachesWithBonjourDiscoveryAsync(CancellationToken ct)
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
            cts.CancelAfter(CancelDiscoverySearchTimeout);
            await discoveryService.GetNvrDevicesAsync(discoveredDevice =>
                {
                    // We are only interested in that the bonjour cache is updated so not doing anything here.
                },
                DiscoveryTypes.Bonjour,
                cts.Token);
        }
    }
}
