/*
 * Restart step for a device configuration run. It exposes a localised progress description, logs
 * the restart and delegates it to the injected restarter.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace CameraCompanion.Devices.Restart.Private
{
    internal class RestartDeviceOperation : IRestartDeviceOperation
    {
        private readonly IDeviceRestarter deviceRestarter;

        public RestartDeviceOperation(IDeviceRestarter deviceRestarter)
        {
            this.deviceRestarter = deviceRestarter;
        }

        public string Description => Properties.Resources.ConfigurationProgress_RestartingDevice;

        public Task RunAsync(Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            Log.Info($"Restarting {device}.");

            // Returns the restarter's task directly, so its exceptions and cancellation reach the
            // caller.
            return deviceRestarter.RestartAsync(device, ct);
        }
    }
}
