/*
 * Reads and writes a device's VMD 4 motion detection configuration through the VMD 4 client
 * wrapper, converting between the device format and Vmd4Configuration. Every read goes through
 * TryGetVmd4ConfigurationAsync, which returns null when the call fails or the device's reply does
 * not hold up, and the public getters turn that null into a failed ServiceResponse. The writers
 * return false instead of throwing when the device raises a VapixException; other exceptions
 * propagate. Default setup asks the video source count retriever how many sources the device has
 * and builds one camera entry and one profile per source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Vmd;
using CameraCompanion.Cameras;
using CameraCompanion.Common;
using CameraCompanion.Common.Service;
using CameraCompanion.Devices;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4;
using CameraCompanion.Wrappers.Vapix.Vmd;
using CameraCompanion.Cameras.VideoSourceCount;
using System.Collections.Immutable;
using VapixVmd4Configuration = Telvonex.Vapix.Vmd.Vmd4Configuration;

namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4
{
    internal class Vmd4ConfigurationService : IVmd4ConfigurationService
    {
        private readonly IVmd4ClientWrapper vmd4ClientWrapper;
        private readonly IVideoSourceCountRetriever videoSourceCountRetriever;

        public Vmd4ConfigurationService(
            IVmd4ClientWrapper vmd4ClientWrapper,
            IVideoSourceCountRetriever videoSourceCountRetriever)
        {
            this.vmd4ClientWrapper = vmd4ClientWrapper;
            this.videoSourceCountRetriever = videoSourceCountRetriever;
        }

        /// <summary>
        /// Returns one Vmd4Configuration per device profile, in the device's profile order, or a
        /// failed response if reading, validating or converting any profile fails.
        /// </summary>
        public async Task<ServiceResponse<IImmutableList<Vmd4Configuration>>> GetConfigurationForDeviceAsync(Device device, CancellationToken ct)
        {
            device.RequiresNotNull();

            var vmdConfigurationFromDevice = await TryGetVmd4ConfigurationAsync(device, ct);
            if (vmdConfigurationFromDevice == null) return ServiceResponse<IImmutableList<Vmd4Configuration>>.FailedResponse;

            var vmdConfigurationList = vmdConfigurationFromDevice.Profiles
                .Select(p => p.ToVmd4Configuration())
                .ToImmutableArray();

            // One profile that cannot be converted fails the whole device, so callers never
            // receive a partial list.
            if (vmdConfigurationList.Any(c => c == null))
            {
                Log.Info($"Got incorrect VMD 4 application configuration from {device}.");
                return ServiceResponse<IImmutableList<Vmd4Configuration>>.FailedResponse;
            }

            return new ServiceResponse<IImmutableList<Vmd4Configuration>>(vmdConfigurationList);
        }


        /// <summary>
        /// Reads the whole device configuration and keeps only the profile that belongs to this
        /// camera's video source.
        /// </summary>
        public async Task<ServiceResponse<Vmd4Configuration>> GetConfigurationForCameraAsync(Camera camera, CancellationToken ct)
        {
            camera.RequiresNotNull();

            var vmdConfigurationFromDevice = await TryGetVmd4ConfigurationAsync(camera.Device, ct);
            if (vmdConfigurationFromDevice == null) return ServiceResponse<Vmd4Configuration>.FailedResponse;

            // A profile matches when its Camera value equals the profile index derived from the
            // camera's video source index. If no profile matches, the null check below catches a
            // conversion that yields null.
            var config = vmdConfigurationFromDevice.Profiles
                .FirstOrDefault(p => p.Camera == VmdConfigurationHelper.GetVmdProfileIndex((int)camera.VideoSourceIndex))
                .ToVmd4Configuration();

            if (config == null)
            {
                Log.Info($"Got incorrect VMD 4 application configuration from {camera}.");
                return ServiceResponse<Vmd4Configuration>.FailedResponse;
            }
            return new ServiceResponse<Vmd4Configuration>(config);
        }

        /// <summary>
        /// Returns the indexes 0 to count−1 for the device's video sources. For example, a count of
        /// 2 gives [0, 1]. If the retriever has no result, the list is empty, and a count of 0 also
        /// gives an empty list.
        /// </summary>
        private async Task<IImmutableList<int>> GetVideoSourcesAsync(Device device, CancellationToken ct)
        {
            var videoSourceImmutableArray = ImmutableArray<int>.Empty;

            var videoSourceCountResponse = await videoSourceCountRetriever.TryGetAsync(device.SerialNumber, ct);

            if (videoSourceCountResponse.TryGetResult(out var videoSourceCount))
            {
                videoSourceImmutableArray = ImmutableArray.ToImmutableArray(Enumerable.Range(0, videoSourceCount));
            }

            return videoSourceImmutableArray;
        }

        public async Task<bool> AddDefaultConfigurationAsync(Device device, CancellationToken ct)
        {
            device.RequiresNotNull();
            Log.Info($"Try add default VMD 4 application configuration for {device}.");

            var videoSources = await GetVideoSourcesAsync(device, ct);

            // Without a source count there is nothing to build, so the device is left unchanged.
            if (!videoSources.Any())
            {
                Log.Info($"Got no video sources from camera when attempting to add default configuration for {device}.");
                return false;
            }

            var cameraConfigurationList = new List<Vmd4CameraConfiguration>();
            var profileList = new List<Vmd4Profile>();

            // Both lists are filled in the same order, so the camera entry and the profile at
            // position i both come from video source i.
            foreach (var index in videoSources)
            {
                var tuple = Vmd4ConfigurationHelper.BuildDefaultVapixVmd4Configuration(index);
                var cameraConfiguration = tuple.Item1;
                var profile = tuple.Item2;

                cameraConfigurationList.Add(cameraConfiguration);
                profileList.Add(profile);
            }

            // Every source's defaults are written in one call that replaces the device
            // configuration.
            try
            {
                await this.vmd4ClientWrapper.SetConfigurationAsync(device, new VapixVmd4Configuration(cameraConfigurationList, profileList), ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to add default VMD 4 configuration for device {device}, {e}.");
                return false;
            }
            return true;
        }

        public async Task<bool> SetConfigurationAsync(Camera camera, Vmd4Configuration configurationToAdd, CancellationToken ct)
        {
            camera.RequiresNotNull();
            configurationToAdd.RequiresNotNull();

            Log.Info($"Getting VMD 4 application configuration from {camera}.");
            try
            {
                // The device's current configuration is read first and passed to the conversion
                // together with this camera's profile index. A failure on either the read or the
                // write returns false.
                var currentCameraConfiguration = await this.vmd4ClientWrapper.GetConfigurationAsync(camera.Device, ct);
                var vapixVmd4Configuration = configurationToAdd.ToVapixVmd4Configuration(
                    currentCameraConfiguration,
                    VmdConfigurationHelper.GetVmdProfileIndex((int)camera.VideoSourceIndex));

                Log.Info($"Updating VMD 4 application configuration on {camera}.");
                await this.vmd4ClientWrapper.SetConfigurationAsync(camera.Device, vapixVmd4Configuration, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to set VMD 4 configuration for {camera}, {e}.");
                return false;
            }
            return true;
        }

        public async Task<bool> SetDefaultXInternalEventDurationAsync(Device device, IImmutableList<Vmd4Configuration> currentDeviceConfiguration, CancellationToken ct)
        {
            device.RequiresNotNull();
            currentDeviceConfiguration.RequiresNotNull();

            Log.Info($"Setting XInternalEventDurant parameters for VMD4 config for {device}.");
            try
            {
                // The whole list is converted and written back in one call, without reading the
                // device first. Callers therefore pass the full current device configuration, such
                // as the list returned by GetConfigurationForDeviceAsync.
                await vmd4ClientWrapper.SetConfigurationAsync(device, currentDeviceConfiguration.ToVapixVmd4Configuration(), ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to set VMD 4 configuration for {device} when updating XInternalEventDuration parameter, {e}.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null rather than throwing when the device call fails, when the reply is null, or
        /// when the reply breaks either rule checked below.
        /// </summary>
        private async Task<VapixVmd4Configuration> TryGetVmd4ConfigurationAsync(Device device, CancellationToken ct)
        {
            VapixVmd4Configuration vmdConfigurationFromDevice;
            try
            {
                vmdConfigurationFromDevice = await vmd4ClientWrapper.GetConfigurationAsync(device, ct);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to get VMD 4 application configuration from device {device}, {e}.");
                return null;
            }

            if (vmdConfigurationFromDevice == null)
            {
                Log.Info($"Got VMD 4 application configuration null from {device}.");
                return null;
            }

            // Each profile must have a matching camera entry, so the two counts must be equal.
            if (vmdConfigurationFromDevice.Profiles.Count != vmdConfigurationFromDevice.Cameras.Count)
            {
                Log.Info($"Got invalid VMD 4 application configuration from {device}, number of profiles did not match number of cameras.");
                return null;
            }

            // The reply is rejected when any camera entry is inactive, even if only one of them
            // is.
            if (vmdConfigurationFromDevice.Cameras.Any(c => !c.Active))
            {
                Log.Info($"Got invalid VMD 4 application configuration from {device}, at least one camera is not active.");
                return null;
            }

            return vmdConfigurationFromDevice;
        }
    }
}
