/*
 * Lists, removes, starts, stops and uploads applications on a Device. The control calls name the
 * application and return an ApplicationControlResult.
 */
namespace CameraCompanion.Wrappers.Vapix.Application
{
    using Telvonex.Vapix.Applications;
    using CameraCompanion.Devices;
    using System;
    using System.Collections.Immutable;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IApplicationClientWrapper
    {
        Task<IImmutableList<CameraApplicationV2>> ListInstalledApplicationsV2Async(Device device, CancellationToken ct);

        Task<ApplicationControlResult> RemoveApplicationAsync(Device device, string applicationName, CancellationToken ct);

        Task<ApplicationControlResult> StartApplicationAsync(Device device, string applicationName, CancellationToken ct);

        Task<ApplicationControlResult> StopApplicationAsync(Device device, string applicationName, CancellationToken ct);

        /// <summary>
        /// The package arrives as a Func&lt;Stream&gt;, so the implementation decides when the
        /// stream is opened.
        /// </summary>
        Task<ApplicationUploadResult> UploadApplicationAsync(Device device, Func<Stream> applicationSteamProvider, CancellationToken ct);
    }
}
