/*
 * Routes each stream profile operation to the V1 device service first, and calls the V2 service
 * only when V1 fails with a VapixException that wraps an HTTP not-found web response. Any other
 * exception, including failures from V2, propagates to the caller. No state records which version
 * worked, so every call tries V1 again. The High and Low profile names come from the default
 * stream profile service, keyed by serial number and video source index.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using Common;
using Common.Extensions;
using static System.FormattableString;
using System.Web;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class StreamProfileService : IStreamProfileService
    {
        /// <summary>
        /// Tried first on every call.
        /// </summary>
        private readonly IStreamProfileServiceV1 streamProfileServiceV1;
        /// <summary>
        /// Used only after V1 reports HTTP not found; its remove call takes profile names instead
        /// of profile objects.
        /// </summary>
        private readonly IStreamProfileServiceV2 streamProfileServiceV2;
        /// <summary>
        /// Builds the default High and Low profile names that the two profile lookup methods
        /// request.
        /// </summary>
        private readonly IDefaultStreamProfileService defaultStreamProfileService;

        public StreamProfileService(
            IStreamProfileServiceV1 streamProfileServiceV1,
            IStreamProfileServiceV2 streamProfileServiceV2,
            IDefaultStreamProfileService defaultStreamProfileService)
        {
            this.streamProfileServiceV1 = streamProfileServiceV1;
            this.streamProfileServiceV2 = streamProfileServiceV2;
            this.defaultStreamProfileService = defaultStreamProfileService;
        }

        public async Task<IImmutableList<string>> GetStreamProfileNamesAsync(
            Device device, CancellationToken ct)
        {
            // The V1 call is wrapped so that only a not-found response falls through to V2; a
            // cancelled token or any other Vapix error is not retried.
            Parameter.RequiresNotNull(device, nameof(device));

            try
            {
                return await streamProfileServiceV1.GetAllStreamProfileNamesAsync(device, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                return await streamProfileServiceV2.GetAllStreamProfileNamesAsync(device, ct);
            }
        }

        public async Task<StreamProfile> TryGetStreamProfileAsync(
            Device device, string streamProfileName, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfileName, nameof(streamProfileName));

            try
            {
                return await streamProfileServiceV1.TryGetStreamProfileAsync(device, streamProfileName, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                return await streamProfileServiceV2.TryGetStreamProfileAsync(device, streamProfileName, ct);
            }
        }

        /// <summary>
        /// Get High and Low profiles from camera.
        /// </summary>
        public async Task<IImmutableList<StreamProfile>> GetHighAndLowStreamProfilesAsync(
            Device device, SerialNumber serialNumber, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Names are requested in High, Low order; whether missing profiles are omitted from
            // the result depends on the version-specific service.
            var profileNames = new[]
            {
                defaultStreamProfileService.GetDefaultHighProfileName(serialNumber, videoSourceIndex),
                defaultStreamProfileService.GetDefaultLowProfileName(serialNumber, videoSourceIndex)
            };

            try
            {
                return await streamProfileServiceV1.GetStreamProfilesAsync(device, profileNames, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                return await streamProfileServiceV2.GetStreamProfilesAsync(device, profileNames, ct);
            }
        }

        /// <summary>
        /// Differs from GetHighAndLowStreamProfilesAsync only in taking the serial number from the
        /// device instead of from a separate argument, which is therefore not checked for blank
        /// here.
        /// </summary>
        public async Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(
            Device device, uint videoSourceIndex, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var profileNames = new[]
            {
                defaultStreamProfileService.GetDefaultHighProfileName(device.SerialNumber, videoSourceIndex),
                defaultStreamProfileService.GetDefaultLowProfileName(device.SerialNumber, videoSourceIndex)
            };

            try
            {
                return await streamProfileServiceV1.GetStreamProfilesAsync(device, profileNames, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                return await streamProfileServiceV2.GetStreamProfilesAsync(device, profileNames, ct);
            }
        }

        /// <summary>
        /// If V1 fails partway with another error, nothing is rolled back and V2 is not tried.
        /// </summary>
        public async Task CreateStreamProfilesAsync(
            Device device, IImmutableList<StreamProfile> streamProfiles, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(streamProfiles, nameof(streamProfiles));

            try
            {
                await streamProfileServiceV1.CreateStreamProfilesAsync(device, streamProfiles, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                await streamProfileServiceV2.CreateStreamProfilesAsync(device, streamProfiles, ct);
            }
        }

        public async Task UpdateStreamProfileAsync(
            Device device, StreamProfile profile, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(profile, nameof(profile));

            try
            {
                await streamProfileServiceV1.UpdateStreamProfileAsync(device, profile, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                await streamProfileServiceV2.UpdateStreamProfileAsync(device, profile, ct);
            }
        }

        public async Task RemoveStreamProfilesAsync(
            Device device, IEnumerable<StreamProfile> profilesToRemove, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(profilesToRemove, nameof(profilesToRemove));

            try
            {
                await streamProfileServiceV1.RemoveStreamProfilesAsync(device, profilesToRemove, ct);
            }
            catch (VapixException e) when (e.IsWebExceptionWithHttpStatusNotFound())
            {
                // V2 removes by name, so the profiles are projected to their Name values; ToList
                // materializes them before the call, which also means the sequence was already
                // enumerated once by the V1 attempt.
                await streamProfileServiceV2.RemoveStreamProfilesAsync(device, profilesToRemove.Select(p => p.Name).ToList(), ct);
            }
        }
    }
}
