/*
 * Builds the default High and Low stream profiles that a camera does not yet have on its device,
 * and adjusts any profile for product-specific needs. BuildMissingDefaultStreamProfilesAsync
 * fetches the device's stream-profile parameters, the existing profile names and the camera's
 * resolutions once, then shares them across both qualities. Each missing profile starts from the
 * default profile for its quality. It gets a resolution chosen by desiredResolutionService from
 * the quality-filtered list and the parsed aspect ratio, and switches to H.265 when H.264 is not
 * usable. UpdateProfileWithProductSpecificParametersAsync finishes every built profile and can
 * also be called on its own.
 */
using System;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Cameras;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    using Properties = Telvonex.Vapix.Parameters.Properties;

    internal class StreamProfileBuilderService : IStreamProfileBuilderService
    {
        /// <summary>
        /// Matched as a substring of the Image.Format parameter value, so any format list
        /// containing "h264" counts as support.
        /// </summary>
        private const string H264Encoding = "h264";
        /// <summary>
        /// Replaces the default profile's encoding only when the H.264 check fails.
        /// </summary>
        private const string H265Encoding = "h265";

        private readonly IStreamProfileService streamProfileService;
        private readonly IStreamProfileRequestBuilder streamProfileRequestBuilder;
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;
        private readonly IDesiredResolutionService desiredResolutionService;
        private readonly IResolutionsService resolutionsService;
        private readonly IDeviceAttributesStore deviceAttributesStore;
        private readonly IResolutionFilter resolutionFilter;

        public StreamProfileBuilderService(
            IStreamProfileService streamProfileService, 
            IStreamProfileRequestBuilder streamProfileRequestBuilder, 
            IParamClientWrapper paramClientWrapper, 
            IDefaultStreamProfileService defaultStreamProfileService, 
            IDesiredResolutionService desiredResolutionService, 
            IResolutionsService resolutionsService,
            IDeviceAttributesStore deviceAttributesStore,
            IResolutionFilter resolutionFilter)
        {
            this.streamProfileService = streamProfileService;
            this.streamProfileRequestBuilder = streamProfileRequestBuilder;
            this.paramClientWrapper = paramClientWrapper;
            this.defaultStreamProfileService = defaultStreamProfileService;
            this.desiredResolutionService = desiredResolutionService;
            this.resolutionsService = resolutionsService;
            this.deviceAttributesStore = deviceAttributesStore;
            this.resolutionFilter = resolutionFilter;
        }

        /// <summary>
        /// Returns zero, one or two profiles, High before Low, and only for qualities whose default
        /// name is absent from the names read from OnDevice. Parameters are read from Camera.Device
        /// instead. Throws VapixProtocolException when a missing quality has no usable resolution.
        /// </summary>
        public async Task<IImmutableList<StreamProfile>> BuildMissingDefaultStreamProfilesAsync(StreamProfileParameters streamProfileParameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(streamProfileParameters, nameof(streamProfileParameters));

            using (Log.CreateDisposableContext())
            {
                // Fetched once and reused for both qualities, so aspect ratio and encoding support
                // come from a single read.
                var parameters = await GetStreamProfileParametersAsync(streamProfileParameters.Camera.Device, ct);
                var profileNames = await streamProfileService.GetStreamProfileNamesAsync(streamProfileParameters.OnDevice, ct);
                var camera = streamProfileParameters.Camera;
                var allResolutions = await resolutionsService.GetResolutionsAsync(camera, ct);

                var missingProfiles = ImmutableArray.CreateBuilder<StreamProfile>();

                // High is checked and added before Low, which fixes the order of the returned
                // list.
                if (IsProfileMissing(StreamProfileQuality.High, profileNames, camera))
                {
                    missingProfiles.Add(
                        await CreateProfileWithDeviceSpecificParametersAsync(streamProfileParameters, StreamProfileQuality.High, parameters, allResolutions));
                }

                if (IsProfileMissing(StreamProfileQuality.Low, profileNames, camera))
                {
                    missingProfiles.Add(
                        await CreateProfileWithDeviceSpecificParametersAsync(streamProfileParameters, StreamProfileQuality.Low, parameters, allResolutions));
                }

                return missingProfiles.ToImmutable();
            }
        }

        /// <summary>
        /// Two independent adjustments, so a profile can receive both. When the on-device type is
        /// PritaRo, the hardware id is looked up by serial number and productType, not the
        /// on-device type. The GOP length is then derived from the frame rate, and zip-stream
        /// settings are cleared for mini cameras. When productType is DoorStation, audio is
        /// enabled. Any other combination returns the profile unchanged.
        /// </summary>
        public async Task<StreamProfile> UpdateProfileWithProductSpecificParametersAsync(string cameraSerialNumber, ProductType onDeviceProductType, ProductType productType, StreamProfile streamProfile)
        {
            using (Log.CreateDisposableContext())
            {
                if (onDeviceProductType == ProductType.PritaRo)
                {
                    var hardwareId = (await deviceAttributesStore.GetAttributesAsync(cameraSerialNumber, productType)).HardwareId;

                    var isMiniCamera = HardwareSupport.IsMiniCamera(hardwareId);

                    streamProfile = streamProfile.With(
                        gopLength:VideoKeyFrameIntervalCalculator.GetVideoKeyFrameInterval(streamProfile.FrameRate),
                        zipStreamSettings: isMiniCamera ? null : streamProfile.ZipStreamSettings);
                }

                // DoorStation requires audio
                if (productType == ProductType.DoorStation)
                {
                    streamProfile = streamProfile.With(audioSetting: AudioSetting.Enabled);
                }

                return streamProfile;
            }
        }

        /// <summary>
        /// A profile counts as missing only when no existing name equals the default name exactly.
        /// Ordinal comparison makes the match case-sensitive.
        /// </summary>
        private bool IsProfileMissing(StreamProfileQuality quality, IImmutableList<string> existingProfiles, Camera camera)
        {
            var profileName = defaultStreamProfileService.GetDefaultProfileName(quality, camera.SerialNumber, camera.VideoSourceIndex);
            return !existingProfiles.Any(p => p.Equals(profileName, StringComparison.Ordinal));
        }

        /// <summary>
        /// Order matters: resolutions are filtered first, then the default profile is built, then
        /// its resolution is replaced, then its encoding is changed if needed, and finally
        /// product-specific settings are applied. Only the resolution, the encoding and the
        /// product-specific fields differ from the default profile.
        /// </summary>
        private async Task<StreamProfile> CreateProfileWithDeviceSpecificParametersAsync(StreamProfileParameters streamProfileParameters, StreamProfileQuality quality, NameValueCollection parameters, IImmutableList<Resolution> allResolutions)
        {
            using (Log.CreateDisposableContext())
            {
                Log.Info($"Creating profile with {quality} for {streamProfileParameters}.");

                // Throws when the quality filter leaves nothing and the High fallback cannot
                // apply, for example when the camera reports no resolutions at all.
                if (!TryGetResolutionsForQuality(quality, allResolutions, out var resolutions))
                {
                    throw new VapixProtocolException(Txt.I($"No resolutions available with quality {quality} for {streamProfileParameters}."));
                }

                var camera = streamProfileParameters.Camera;

                var defaultProfile = defaultStreamProfileService.GetDefaultStreamProfile(quality, camera.SerialNumber, camera.VideoSourceIndex);

                var aspectRatio = ParseAspectRatio(parameters, camera.VideoSourceIndex);
                // The default profile's own resolution is passed as the target, so the chosen
                // resolution is the available one that CalculateBestResolution judges best against
                // it and the aspect ratio.
                var resolution = desiredResolutionService.CalculateBestResolution(resolutions, defaultProfile.VideoResolution, aspectRatio);

                defaultProfile = defaultProfile.With(resolution: resolution);

                if (!IsH264EncodingSupported(parameters))
                {
                    defaultProfile = defaultProfile.With(videoEncoding: H265Encoding);
                }

                return await UpdateProfileWithProductSpecificParametersAsync(camera.SerialNumber, streamProfileParameters.OnDeviceProductType, streamProfileParameters.ProductType, defaultProfile);
            }
        }

        private Task<NameValueCollection> GetStreamProfileParametersAsync(Devices.Device device, CancellationToken ct)
        {
            var parametersToRequest = streamProfileRequestBuilder.MakeListStreamProfileParametersRequest();

            return paramClientWrapper.GetParametersAsync(device, parametersToRequest, ct);
        }

        /// <summary>
        /// Low never falls back. When High filtering yields nothing but the camera has resolutions,
        /// the single largest by PixelCount is used. Example: if High yields none from 640x480
        /// (307200) and 1280x720 (921600), the list becomes [1280x720]. Returns false only when the
        /// resulting list is empty.
        /// </summary>
        private bool TryGetResolutionsForQuality(StreamProfileQuality quality, IImmutableList<Resolution> allResolutions, out IImmutableList<Resolution> resolutions)
        {
            resolutions = resolutionFilter.FilterResolutionsByQuality(allResolutions, quality);

            if (!resolutions.Any() && allResolutions.Any() && quality == StreamProfileQuality.High)
            {
                Log.Info("No high resolutions for camera using highest low.");

                // If there is no resolutions for high quality then we use the highest low resolution as high quality resolution.
                resolutions = resolutions.Add(allResolutions.OrderByDescending(res => res.PixelCount).First());
            }

            return resolutions.Any();
        }

        private static bool IsH264EncodingSupported(NameValueCollection parameters)
        {
            // Both conditions must hold: the hardware must not be a mini camera, and Image.Format
            // must contain "h264". A missing Image.Format gives null, so the result is false and
            // the profile switches to H.265.
            return !HardwareSupport.IsMiniCamera(new HardwareId(parameters[Properties.System.HardwareID])) && parameters[Properties.Image.Format]?.Contains(H264Encoding) == true;
        }

        /// <summary>
        /// For video source indexes above 0, reads that source's configured Image resolution string
        /// first. When the index is 0 or that string gives Unknown, falls back to the sensor aspect
        /// ratio of image source 0, whatever the index.
        /// </summary>
        private static AspectRatio ParseAspectRatio(NameValueCollection response, uint videoSourceIndex)
        {
            var aspectRatio = AspectRatio.Unknown;
            if (videoSourceIndex > 0)
            {
                // Prefer aspect ratio from Image tree to match aspect ratio configured by the user, instead of the one
                // available on the sensor. Example: Default resolutions might not match the aspect ratio of the sensor.
                aspectRatio = AspectRatio.FromResolutionString(response[Image.I((int)videoSourceIndex).Appearance.Resolution]);
            }
            if (aspectRatio == AspectRatio.Unknown)
            {
                aspectRatio = AspectRatio.Parse(response[ImageSource.I(0).Sensor.AspectRatio]);
            }
            return aspectRatio;
        }
    }
}
