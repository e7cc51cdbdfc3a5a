/*
 * Caches one resolution per device, refreshed through the manually refreshed cache plugin base,
 * and answers native image height queries from it. Fetching first asks the resolution finder for
 * privacy-mask resolution text, then reads the sensor aspect ratio and resolution parameters,
 * parses the text using that aspect ratio, and parses Image.Resolution instead when the first
 * result is unknown. GetDefaultValue supplies Resolution.Unknown, which the height query turns
 * into a fixed height.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using Telvonex.Vapix.Parameters.Properties;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Configuration.Caching;
using CameraCompanion.Configuration.Caching.Manual;
using CameraCompanion.Devices.ResolutionFinder;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.Wrappers.Vapix.Param;
using Common;
using Image = Telvonex.Vapix.Parameters.Properties.Image;

namespace CameraCompanion.Devices.Cache.Private;

[SingleInstance]
internal class ResolutionsCache : ManuallyRefreshedDeviceCachePluginBase<Resolution>, INativeImageHeightCache
{
    /// <summary>
    /// Returned by GetNativeImageHeightAsync whenever the cached resolution equals
    /// Resolution.Unknown.
    /// </summary>
    private const int DefaultImageHeight = 1944;

    private readonly IResolutionFinderService resolutionFinderService;
    private readonly IParamClientWrapper paramClientWrapper;

    public ResolutionsCache(
        ISimpleTaskCache<SerialNumber> taskCache,
        IResolutionFinderService resolutionFinderService,
        IParamClientWrapper paramClientWrapper
        ) : base(taskCache)
    {
        this.resolutionFinderService = resolutionFinderService;
        this.paramClientWrapper = paramClientWrapper;
    }

    public override RefreshPriority RefreshPriority => RefreshPriority.Normal;

    public async Task<int> GetNativeImageHeightAsync(SerialNumber serial)
    {
        var resolution = await GetCachedValueAsync(serial);

        // A cached 2592x1944 gives 1944 and 1920x1080 gives 1080; Resolution.Unknown gives the
        // default 1944.
        return resolution.Equals(Resolution.Unknown)
            ? DefaultImageHeight
            : resolution.Height;
    }

    protected override Resolution GetDefaultValue(SerialNumber serial)
    {
        return Resolution.Unknown;
    }

    protected override async Task<Resolution> RetrieveValueFromDeviceAsync(Device device, CancellationToken ct)
    {
        try
        {
            var resolutionText = await resolutionFinderService.TryGetPrivacyMaskResolutionAsync(device, ct);

            // Read on both paths, because the native aspect ratio is needed to parse the finder's
            // text as well as the fallback.
            var parameters = await paramClientWrapper.GetParametersAsync(device, ResolutionParameters, ct);
            var nativeAspectRatio = ParseNativeAspectRatio(parameters);

            var res = VideoResolutionConverter.ParseResolution(
                resolutionText, nativeAspectRatio, null, VideoResolutionConverter.VideoType.Unknown);

            // When the finder's text yields an unknown resolution, the device's Image.Resolution
            // parameter is parsed with the same aspect ratio instead.
            if (res.IsUnknown)
            {
                // Fallback on native resolution
                return ParseNativeResolution(parameters, nativeAspectRatio);
            }

            return res;
        }
        catch (VapixException ex)
        {
            // Only VapixException is logged here; it is rethrown so callers still see the failure,
            // and other exception types pass through unlogged.
            Log.Warn($"Could not retrieve native image height for {device}, {ex}");
            throw;
        }
    }

    /// <summary>
    /// Fetched in one request; the aspect ratio comes from image source 0.
    /// </summary>
    private static readonly List<string> ResolutionParameters = new List<string>
    {
        ImageSource.I(0).Sensor.AspectRatio,
        Image.Resolution,
        Image.I_All.Resolution
    };

    private static AspectRatio ParseNativeAspectRatio(NameValueCollection parameters)
    {
        // Only image source 0 is consulted for the aspect ratio.
        return AspectRatio.Parse(parameters[ImageSource.I(0).Sensor.AspectRatio]);
    }

    private static Resolution ParseNativeResolution(NameValueCollection parameters, AspectRatio nativeAspectRatio)
    {
        // Same parsing as the first attempt, only with the Image.Resolution text as input.
        return VideoResolutionConverter.ParseResolution(
            parameters[Image.Resolution],
            nativeAspectRatio,
            null,
            VideoResolutionConverter.VideoType.Unknown);
    }
}
