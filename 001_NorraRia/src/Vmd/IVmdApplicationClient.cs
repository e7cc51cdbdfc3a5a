using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Vmd
{
    /// <summary>
    /// The cloud's installation of the motion detection (VMD) application on a device.
    /// </summary>
    public interface IVmdApplicationClient
    {
        Task<Response<InstallVmdApplicationResponseDto>> InstallVmdApplicationAsync(string deviceId, CancellationToken ct);
    }
}
