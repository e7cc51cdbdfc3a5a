/*
 * Routes VMD configuration requests to the single plugin that handles them. Reads and device
 * configuration pick the plugin by InstalledVmd, while writes pick it by the runtime type of the
 * configuration object. When no plugin matches, each method returns a failure value
 * (FailedResponse, NotSupported or false) instead of throwing. The plugin set is snapshotted once
 * at construction and shared by all three methods.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using CameraCompanion.Cameras;
    using CameraCompanion.Common.Service;
    using CameraCompanion.Devices;

    internal class VmdConfigurationService : IVmdConfigurationService
    {
        private readonly IImmutableList<IConfigureVmdTypePlugin> plugins;

        public VmdConfigurationService(IEnumerable<IConfigureVmdTypePlugin> plugins)
        {
            // The injected sequence is enumerated once and copied, so the lookups see a fixed set.
            this.plugins = plugins.ToImmutableArray();
        }

        public async Task<ServiceResponse<IVmdConfiguration>> GetAsync(
            Camera camera, InstalledVmd installedVmd, CancellationToken ct
        )
        {
            // SingleOrDefault throws if two plugins claim the same InstalledVmd, so each value
            // must be supported by at most one plugin.
            var plugin = plugins.SingleOrDefault(p => p.IsSupported(installedVmd));

            if (plugin == null)
            {
                Log.Debug($"No support for {installedVmd} used by {camera}.");
                return ServiceResponse<IVmdConfiguration>.FailedResponse;
            }

            Log.Info($"Retrieving {installedVmd} configuration on {camera}.");
            return await plugin.GetAsync(camera, ct);
        }

        public async Task<VmdConfigureResult> ConfigureAsync(Device device, InstalledVmd installedVmd, CancellationToken ct)
        {
            var plugin = plugins.SingleOrDefault(p => p.IsSupported(installedVmd));

            if (plugin == null)
            {
                Log.Debug($"No support for {installedVmd} used by {device}.");
                // NotSupported is returned only when no plugin matches. A matching plugin's
                // outcome maps to Success or Failed below.
                return VmdConfigureResult.NotSupported;
            }

            Log.Info($"Configuring {installedVmd} on {device}.");
            return await plugin.ConfigureAsync(device, ct)
                ? VmdConfigureResult.Success
                : VmdConfigureResult.Failed;
        }

        public async Task<bool> SetAsync(Camera camera, IVmdConfiguration vmdConfiguration, CancellationToken ct)
        {
            // Selection is by type check. If two plugins' types are related by inheritance, both
            // can match the same object and SingleOrDefault throws.
            var plugin = plugins.SingleOrDefault(p => p.IsSupported(vmdConfiguration));

            if (plugin == null)
            {
                Log.Warn($"No support for {vmdConfiguration.GetType()} used by {camera}.");
                return false;
            }

            // Unlike GetAsync and ConfigureAsync, a write logs nothing on the path where a plugin
            // is found.
            return await plugin.SetAsync(camera, vmdConfiguration, ct);
        }
    }
}
