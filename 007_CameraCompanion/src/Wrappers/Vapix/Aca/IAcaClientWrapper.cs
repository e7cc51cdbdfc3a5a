/*
 * Fetches AcaInfo for a Device; SafeGetAcaInfoAsync is a second variant with the same signature.
 */
namespace CameraCompanion.Wrappers.Vapix.Aca
{
    using Telvonex.Vapix.TelvonexCameraAssistant;
    using CameraCompanion.Devices;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IAcaClientWrapper
    {
        Task<AcaInfo> GetAcaInfoAsync(Device device, CancellationToken ct);
        Task<AcaInfo> SafeGetAcaInfoAsync(Device device, CancellationToken ct);
    }
}
