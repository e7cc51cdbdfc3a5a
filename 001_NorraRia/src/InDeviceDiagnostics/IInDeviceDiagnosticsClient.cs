using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.InDeviceDiagnostics
{
    /// <summary>
    /// The in-device diagnostics opt-in of a site.
    /// </summary>
    public interface IInDeviceDiagnosticsClient
    {
        Task<Response> SetOptInAsync(string folderId, bool optIn, CancellationToken ct);

        Task<Response<OptInResponseDto>> GetOptInAsync(string folderId, CancellationToken ct);
    }
}
