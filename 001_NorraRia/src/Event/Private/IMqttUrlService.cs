/*
 * Generates a signed MQTT URL and a proxy URL, and reports whether the proxy is bypassed.
 */
using System.Threading;
using System.Threading.Tasks;

namespace NorraRia.Event.Private
{
    internal interface IMqttUrlService
    {
        bool IsProxyBypassed { get; }

        Task<string> TryGenerateSignedUrlAsync(CancellationToken ct);

        Task<string> GetProxyUrlAsync(CancellationToken ct);
    }
}
