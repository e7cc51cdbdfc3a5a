/*
 * Declares a read of a device's port status as a sequence of PortStatus values and a call that
 * switches the mode of one port, addressed by an unsigned port number.
 */
using CameraCompanion.Devices;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Nvr.Poe;

namespace CameraCompanion.Wrappers.Vapix.Nvr.Poe
{
    public interface INvrPoeClientWrapper
    {
        /// <summary> Gets port status</summary>
        Task<IEnumerable<PortStatus>> GetPortStatusListAsync(Device device, CancellationToken ct);

        /// <summary> Sets port mode</summary>
        Task SetPortModeAsync(Device device, uint port, bool mode, CancellationToken ct);

    }
}
