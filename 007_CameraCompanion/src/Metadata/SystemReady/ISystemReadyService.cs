using CameraCompanion.Devices;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Metadata.SystemReady
{
    /// <summary>
    /// Indicates when a device is reasonably guaranteed to behave as expected - eg. to provide a LiveViewUrlBlueprint for connect.
    /// </summary>
    public interface ISystemReadyService
    {
        /// <summary>
        /// The execution flow of await should correspond to the moment when a child device is ready. 
        /// </summary>
        /// <param name="device">When this device itself is a child device, or there is a child device collection for it.</param>
        /// <param name="ct">An external cancellation may occur at any time.</param>
        /// <returns><value>True</value> when a child device of <paramref name="device"/> returns ready state, and it will never return state <value>False</value>.
        /// The consumer has to handle time-out on their side when required.</returns>
        Task<bool> WaitAsync(Device device, CancellationToken ct);
    }
}
