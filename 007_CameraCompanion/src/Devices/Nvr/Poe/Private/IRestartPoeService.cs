/*
 * Restarts PoE on one numbered port of a device found by serial number, cancellably.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.IO;
using Common;

namespace CameraCompanion.Devices.Nvr.Poe.Private
{
    internal interface IRestartPoeService
    {
        Task RestartPoeAsync(SerialNumber serialNumber, uint port, CancellationToken ct);
    }
}
