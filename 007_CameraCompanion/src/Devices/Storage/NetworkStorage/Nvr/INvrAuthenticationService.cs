using System.Net;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices.DeviceConnection;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    public interface INvrAuthenticationService
    {
        /// <summary>
        /// Will try to validate authentication for the current selected storage. This will be done via creating the relevant Nvr stream external device.
        /// </summary>
        /// <param name="device">Will be the current selected Nvr</param>
        Task<bool> IsAuthenticationValidAsync(Device device, CancellationToken ct);

        /// <summary>
        /// Checks the given credentials against a connection, not against a known device.
        /// </summary>
        Task<bool> IsAuthenticationValidAsync(ConnectionInfo connectionInfo, NetworkCredential credential, CancellationToken ct);
    }
}
