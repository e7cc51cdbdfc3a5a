/*
 * Tries to get a SelectableNvr either from a device, with cancellation, or from a serial number,
 * without it.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
    internal interface ISelectableNvrProvider
    {
        Task<SelectableNvr> TryGetSelectableNvrAsync(Device device, CancellationToken ct);
        Task<SelectableNvr> TryGetSelectableNvrAsync(SerialNumber serialNumber);
    }
}
