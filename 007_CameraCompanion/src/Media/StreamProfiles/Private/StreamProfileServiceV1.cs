/*
 * Reads, creates, updates and removes stream profiles on a device through the param client, and
 * the request builder produces every request payload. Each lookup fetches the full stream profile
 * listing once and parses it for each requested name. Update and remove therefore resolve each
 * profile's index from that listing before they address the profile. VapixExceptions not caused by
 * an HTTP 404 are logged and rethrown, while 404 failures pass through unlogged. Update also turns
 * a SetParametersException into a RepairableConfigurationException.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions.Collections;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Wrappers.Vapix.Param;
using static Common.Extensions.ExceptionExtensions;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal class StreamProfileServiceV1 : IStreamProfileServiceV1
    {
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IStreamProfileRequestBuilder streamProfileRequestBuilder;

        public StreamProfileServiceV1(IParamClientWrapper paramClientWrapper,
                                      IStreamProfileRequestBuilder streamProfileRequestBuilder)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.streamProfileRequestBuilder = streamProfileRequestBuilder;
        }

        /// <summary>
        /// Returns the value of each response entry, not the parameter name used as its key.
        /// </summary>
        public async Task<IImmutableList<string>> GetAllStreamProfileNamesAsync(Device device, CancellationToken ct)
        {
            var response = await paramClientWrapper.GetParametersAsync(device, new List<string> { Telvonex.Vapix.Parameters.StreamProfile.S_All.Name }, ct);
            return response.Cast<string>().Select(k => response[k]).ToImmutableArray();
        }

        /// <summary>
        /// Returns null when the device has no profile with that name.
        /// </summary>
        public async Task<StreamProfile> TryGetStreamProfileAsync(Device device, string streamProfileName, CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));
            streamProfileName.RequiresNotNull(nameof(streamProfileName));

            var profiles = await GetStreamProfilesAsync(device, new[] { streamProfileName }, ct);
            return profiles.FirstOrDefault();
        }

        /// <summary>
        /// Names that match no profile are dropped, so the result can be shorter than the input.
        /// Found profiles keep the input order, and a repeated name yields its profile twice.
        /// </summary>
        public async Task<IImmutableList<StreamProfile>> GetStreamProfilesAsync(Device device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));
            streamProfileNames.RequiresNotNull(nameof(streamProfileNames));

            var streamProfiles = await InternalGetStreamProfilesAsync(device, streamProfileNames, ct);

            return streamProfiles.Cast<StreamProfile>().ToImmutableArray();
        }

        public async Task UpdateStreamProfileAsync(Device device, StreamProfile profile, CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));
            profile.RequiresNotNull(nameof(profile));

            // The index is the profile's group segment in parameter names; a null or blank value
            // means no profile with that name was found.
            var index = (await InternalGetStreamProfilesAsync(device, new[] { profile.Name }, ct))
                .Select(p => p.Index)
                .FirstOrDefault();
            if (string.IsNullOrWhiteSpace(index))
            {
                var message = $"Unable to find index for stream profile {profile.Name} on {device}.";
                Log.Warn(message);
                throw new RepairableConfigurationException(message);
            }

            var parameters = streamProfileRequestBuilder.MakeUpdateStreamProfileRequest(device.SerialNumber,
                                                                                        index, profile);
            // A SetParametersException is reported as a missing profile and rethrown as
            // repairable, with the original as the inner exception.
            try
            {
                await paramClientWrapper.SetParametersAsync(device, parameters, ct);
            }
            catch (SetParametersException ex)
            {
                var message = string.Format(CultureInfo.InvariantCulture, "Stream profile {0} missing on {1}.",
                                            profile.Name, device);
                Log.Warn(message);
                throw new RepairableConfigurationException(message, ex);
            }
            catch (VapixException ex) when (!ex.IsWebExceptionWithHttpStatusNotFound())
            {
                // Reached only for VapixExceptions other than HTTP 404; a 404 failure leaves the
                // method without this log.
                Log.Warn($"Failed to update the stream profile {profile.Name} for {device}. {ex}.");
                throw;
            }
        }

        /// <summary>
        /// Profiles are added one request at a time. If one fails, those before it stay on the
        /// device and the rest are not attempted.
        /// </summary>
        public async Task CreateStreamProfilesAsync(Device device, IEnumerable<StreamProfile> streamProfilesToAdd, CancellationToken ct)
        {
            foreach (var streamProfile in streamProfilesToAdd)
            {
                Log.Info($"Adding stream profile {streamProfile} to {device}.");
                var response = this.streamProfileRequestBuilder.MakeAddStreamProfileRequest(streamProfile);
                await paramClientWrapper.AddParametersAsync(device, "StreamProfile", "streamprofile", response, ct);
            }
        }

        /// <summary>
        /// Only profiles found on the device are removed, each by its index. Unknown names are
        /// skipped, and one listing fetch covers all of the names.
        /// </summary>
        public async Task RemoveStreamProfilesAsync(Device device, IEnumerable<StreamProfile> profilesToRemove, CancellationToken ct)
        {
            var existingProfiles = await InternalGetStreamProfilesAsync(device, profilesToRemove.Select(p => p.Name), ct);
            foreach (var profileToRemove in existingProfiles)
            {
                await RemoveStreamProfileAsync(device, profileToRemove.Index, ct);
            }
        }

        private async Task RemoveStreamProfileAsync(Device device, string profileId, CancellationToken ct)
        {
            Log.Info($"Removing stream profile on {device} with id {profileId}.");

            var parameters = GetProfileIdParameter(profileId);
            await paramClientWrapper.RemoveParametersAsync(device, parameters, ct);
        }

        private async Task<IImmutableList<ParamStreamProfile>> InternalGetStreamProfilesAsync(
            Device device, IEnumerable<string> streamProfileNames, CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));
            streamProfileNames.RequiresNotNull(nameof(streamProfileNames));

            try
            {
                // A single listing fetch serves every requested name.
                var result = await GetStreamProfileParametersAsync(device, ct);

                return streamProfileNames
                    .Select(streamProfileName => StreamProfileParameterParser.TryGetStreamProfile(streamProfileName, result))
                    .Where(profile => profile != null)
                    .ToImmutableArray();
            }
            catch (VapixException ex) when (!ex.IsWebExceptionWithHttpStatusNotFound())
            {
                // Do not log exceptions where we try the check whether the param requests are supported or not.
                Log.Warn(
                    $"Failed to get stream profiles for {device}. {ex}.");
                throw;
            }
        }

        /// <summary>
        /// Uses the builder's list request, so the result holds the StreamProfile group together
        /// with the sensor, image and system parameters.
        /// </summary>
        private Task<System.Collections.Specialized.NameValueCollection> GetStreamProfileParametersAsync(Device device, CancellationToken ct)
        {
            var requestParameters = streamProfileRequestBuilder.MakeListStreamProfileParametersRequest();
            return paramClientWrapper.GetParametersAsync(device, requestParameters, ct);
        }

        /// <summary>
        /// Addresses the whole profile group, e.g. id 2 gives StreamProfile.2.
        /// </summary>
        private static List<string> GetProfileIdParameter(string profileId)
        {
            return new List<string>() { $"StreamProfile.{profileId}" };
        }
    }
}
