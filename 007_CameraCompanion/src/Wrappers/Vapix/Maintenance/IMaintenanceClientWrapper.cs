using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Wrappers.Vapix.Maintenance
{
    /// <summary>
    /// Contract for disruptive maintenance actions that change device state or availability.
    /// </summary>
    public interface IMaintenanceClientWrapper
    {
        /// <summary>
        /// Restart the product. All HTTP requests to the product will fail while the product is restarting.
        /// </summary>
        /// <returns></returns>
        Task RestartAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Restore the product to the factory defaults
        /// </summary>
        /// <returns></returns>
        Task RestoreSettingsAsync(Device device, CancellationToken ct);
    }
}
