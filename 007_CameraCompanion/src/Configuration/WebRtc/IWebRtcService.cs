/*
 * WebRTC support for one device by serial number: onboarding it to a Site, prompting about WebRTC
 * communication, creating a connection, looking up versions and checking support.
 */
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Sites;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Configuration.WebRtc.Private;
using Common;
using CameraCompanion.NorraRia.Events;

namespace CameraCompanion.Configuration.WebRtc
{
    /// <summary>
    /// Implemented by WebRtcService.
    /// </summary>
    internal interface IWebRtcService
    {
        Task<JobCompletionStatus> OnboardAsync(Site site, SerialNumber serialNumber, CancellationToken ct = default);

        Task<bool> PromptCanUseWebRtcCommunicationAsync(SerialNumber serialNumber);

        /// <summary>
        /// CreateConnection returns its ConnectionInfo directly, and its token is named stopProxyCt
        /// rather than being an ordinary per-call token.
        /// </summary>
        ConnectionInfo CreateConnection(SerialNumber serialNumber, string organizationId, CancellationToken stopProxyCt);

        /// <summary>
        /// The result is a named tuple, so callers read Installed and Available without unpacking
        /// Item1 and Item2.
        /// </summary>
        Task<(Version Installed, Version Available)> GetInstalledAndAvailableVersionAsync(SerialNumber serialNumber, CancellationToken ct);

        Task<bool> IsWebRtcSupportedAsync(SerialNumber serialNumber);
    }
}
