/*
 * Runs each injected ACAP installation plugin against one device, inside a disposable log context.
 * Plugins run one at a time, in the order the injected sequence yields them, and each install is
 * awaited before the next begins.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using JetBrains.Annotations;

namespace CameraCompanion.SetupWizard.InstallCameras.Private
{
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class AcapInstallationService : IAcapInstallationService
    {
        private readonly IEnumerable<IAcapInstallationPlugin> acapInstallationPlugins;

        public AcapInstallationService(IEnumerable<IAcapInstallationPlugin> acapInstallationPlugins)
        {
            this.acapInstallationPlugins = acapInstallationPlugins;
        }

        /// <inheritdoc/>
        public async Task InstallAcapsAsync(Device device, DeviceCapabilities deviceCapabilities, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(deviceCapabilities);

            using (Log.CreateDisposableContext())
            {
                Log.Info($"Preparing to install Acaps on {device}.");

                // An exception from any plugin ends the loop and propagates, so later plugins are
                // skipped. An empty sequence only logs the preparing message.
                foreach (IAcapInstallationPlugin plugin in this.acapInstallationPlugins)
                {
                    await plugin.InstallApplicationAsync(device, deviceCapabilities, ct);
                }
            }
        }
    }
}
