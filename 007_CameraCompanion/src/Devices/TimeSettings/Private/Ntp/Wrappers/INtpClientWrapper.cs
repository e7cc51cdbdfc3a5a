/*
 * Wraps device NTP client calls. Reads return client info, and one write sets the enabled flag,
 * the server source and an immutable list of static servers together.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Ntp;
using Common.Logging;

namespace CameraCompanion.Devices.TimeSettings.Private.Ntp.Wrappers
{
    interface INtpClientWrapper
    {
        Task<NtpClientInfo> GetNtpInfoAsync(Device device, CancellationToken ct);
        Task SetNtpClientConfigurationAsync(Device device, bool enabled, NtpServersSource serversSource, IImmutableList<string> staticServers, CancellationToken ct);
    }
}
