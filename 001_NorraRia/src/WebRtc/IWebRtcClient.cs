using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.WebRtc
{
    /// <summary>
    /// Onboards a device to remote access over WebRTC and reads its versions.
    /// </summary>
    public interface IWebRtcClient
    {
        Task<Response> OnboardWebRtcAsync(string deviceId, string organizationId, string siteId, string track, CancellationToken ct, string proxyServer = null);

        Task<Response<WebRtcVersionDto>> GetInstalledAndAvailableVersionAsync(string deviceId, string track, CancellationToken ct);
    }
}
