/*
 * Decides whether a camera has its default high and low stream profiles and, when another device
 * records its video, whether that recorder holds matching copies. Profiles are picked by exact
 * ordinal match against the default names for the camera's serial number and video source index.
 * If the camera is its own recorded video provider, only presence on the camera matters. Otherwise
 * both sides need both profiles and, unless the hardware is a mini camera, each pair must agree on
 * frame rate, resolution, encoding and audio setting. Every result has MissingStreamProfiles
 * priority and carries a ConfigurationError on failure.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Configuration.Caching.Nvr;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Cache;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.RecordedVideoProvider;

namespace CameraCompanion.Configuration.Validators.Private.Plugins;

internal class StreamProfileConfigurationValidator : IConfigurationValidatorPlugin
{
    private readonly INvrStreamProfilesCache nvrStreamProfilesCache;
    private readonly IStreamProfilesCache streamProfilesCache;
    private readonly IDefaultStreamProfileService defaultStreamProfileService;
    private readonly IRecordedVideoProviderService recordedVideoProviderService;
    private readonly IDeviceInfoCache deviceInfoCache;

    public StreamProfileConfigurationValidator(INvrStreamProfilesCache nvrStreamProfilesCache,
        IStreamProfilesCache streamProfilesCache,
        IDefaultStreamProfileService defaultStreamProfileService,
        IRecordedVideoProviderService recordedVideoProviderService,
        IDeviceInfoCache deviceInfoCache)
    {
        this.nvrStreamProfilesCache = nvrStreamProfilesCache;
        this.streamProfilesCache = streamProfilesCache;
        this.defaultStreamProfileService = defaultStreamProfileService;
        this.recordedVideoProviderService = recordedVideoProviderService;
        this.deviceInfoCache = deviceInfoCache;
    }

    public async Task<ValidationResult> ValidateAsync(Camera camera)
    {
        Parameter.RequiresNotNull(camera);

        Log.Info($"Start validating stream profiles for camera {camera}.");
        // The context stays open until the method returns, so it covers every log line below,
        // including those written by the static helpers.
        using var _ = Log.CreateDisposableContext();

        var recordedVideoProvider = await recordedVideoProviderService
            .GetAsync(camera.SerialNumber, CancellationToken.None)
            .ConfigureAwait(false);

        Log.Debug($"The camera {camera} has recorded video provider: {recordedVideoProvider}");

        // First check profiles in camera
        var cameraStreamProfiles = await streamProfilesCache.GetStreamProfilesAsync(camera.Id).ConfigureAwait(false);
        var cameraStreamProfilePair = GetHighAndLowStreamProfiles(cameraStreamProfiles, camera);

        Log.Debug($"Camera profiles: {FormatStreamProfilePair(cameraStreamProfilePair)} for {camera} on device {camera.SerialNumber}.");

        // When the serial number equals the provider, the camera records its own video, so no
        // recorder comparison is needed.
        if (camera.SerialNumber.Equals(recordedVideoProvider))
        {
            return CreateValidationResult(camera, cameraStreamProfilePair.HasProfiles);
        }

        // The list is converted to immutable form so the same name-matching helper can handle both
        // camera and recorder profiles.
        var recorderStreamProfiles = (await nvrStreamProfilesCache.GetStreamProfilesAsync(recordedVideoProvider).ConfigureAwait(false)).ToImmutableList();
        var recorderStreamProfilePair = GetHighAndLowStreamProfiles(recorderStreamProfiles, camera);

        Log.Debug($"Recorder profiles: {FormatStreamProfilePair(recorderStreamProfilePair)} for {camera} on device {recordedVideoProvider}.");

        // For a mini camera, presence on both sides is enough. In the combined check below,
        // short-circuiting skips the comparison whenever either side lacks a profile, and this
        // keeps null profiles out of the comparison helpers.
        var isMiniCamera = HardwareSupport.IsMiniCamera((await deviceInfoCache.GetDeviceInfoAsync(camera.SerialNumber)
            .ConfigureAwait(false)).HardwareId);

        // Compare and see if they match
        var hasStreamProfiles = cameraStreamProfilePair.HasProfiles && recorderStreamProfilePair.HasProfiles && (isMiniCamera || IsProfilePairsSynchronized(cameraStreamProfilePair, recorderStreamProfilePair));

        return CreateValidationResult(camera, hasStreamProfiles);
    }

    /// <summary>
    /// Both pairs are compared before combining, so each pair that does not match logs its own
    /// warning. Callers must pass pairs whose HasProfiles is true, since Low and High are used
    /// without null checks.
    /// </summary>
    private static bool IsProfilePairsSynchronized(StreamProfilePair cameraProfiles, StreamProfilePair recorderProfiles)
    {
        var isLowProfileSynchronized = IsProfilesSynchronized(cameraProfiles.Low, recorderProfiles.Low);
        var isHighProfileSynchronized = IsProfilesSynchronized(cameraProfiles.High, recorderProfiles.High);

        return isLowProfileSynchronized && isHighProfileSynchronized;
    }

    private static bool IsProfilesSynchronized(StreamProfile cameraProfile, StreamProfile recorderProfile)
    {
        Log.Debug($"Comparing profiles. On camera: {cameraProfile} on recorder: {recorderProfile}.");

        // Profile names are not compared, because both sides were already selected by the same
        // default name.
        var isSynchronized = cameraProfile.FrameRate == recorderProfile.FrameRate
                             && cameraProfile.VideoResolution.Equals(recorderProfile.VideoResolution)
                             && cameraProfile.VideoEncoding == recorderProfile.VideoEncoding
                             && cameraProfile.AudioSetting == recorderProfile.AudioSetting;
        if (!isSynchronized)
        {
            Log.Warn($"Stream profile {cameraProfile.Name} is not synchronized. Camera: {FormatStreamProfileValues(cameraProfile)}. Recorder:{FormatStreamProfileValues(recorderProfile)}");
        }

        return isSynchronized;
    }

    private StreamProfilePair GetHighAndLowStreamProfiles(IImmutableList<StreamProfile> streamProfiles, Camera camera)
    {
        // FirstOrDefault returns the first profile with a matching name, so duplicates after it
        // are ignored. It returns null when none matches. The default name is fetched again for
        // each element being tested.
        var lowProfile =
            streamProfiles.FirstOrDefault(s => s.Name.Equals(defaultStreamProfileService.GetDefaultLowProfileName(camera.SerialNumber, camera.VideoSourceIndex),
                StringComparison.Ordinal));
        var highProfile =
            streamProfiles.FirstOrDefault(s =>
                s.Name.Equals(defaultStreamProfileService.GetDefaultHighProfileName(camera.SerialNumber, camera.VideoSourceIndex), StringComparison.Ordinal));
        // The constructor takes high first, then low.
        return new StreamProfilePair(highProfile, lowProfile);
    }

    /// <summary>
    /// Both outcomes share one priority and differ only in whether a ConfigurationError is
    /// attached.
    /// </summary>
    private static ValidationResult CreateValidationResult(Camera camera, bool hasValidStreamProfiles)
    {
        if (hasValidStreamProfiles)
        {
            Log.Info($"Stream profiles are valid for {camera}");
            return new ValidationResult(Priority.MissingStreamProfiles);
        }

        Log.Warn($"Stream profiles are invalid for {camera}");
        return new ValidationResult(Priority.MissingStreamProfiles, new ConfigurationError(camera));
    }

    private static string FormatStreamProfileValues(StreamProfile profile)
    {
        return $"VideoResolution: {profile.VideoResolution}, VideoEncoding: {profile.VideoEncoding}, AudioSetting: {profile.AudioSetting}, FrameRate: {profile.FrameRate}";
    }

    private static string FormatStreamProfilePair(StreamProfilePair pair)
    {
        return $"Low: {FormatStreamProfile(pair.Low)}, High: {FormatStreamProfile(pair.High)}";
    }

    /// <summary>
    /// Printing "null" makes a missing profile visible in the debug log.
    /// </summary>
    private static string FormatStreamProfile(StreamProfile? streamProfile)
    {
        if (streamProfile is null)
        {
            return "null";
        }

        return streamProfile.ToString();
    }

    private class StreamProfilePair(StreamProfile? highStreamProfile, StreamProfile? lowStreamProfile)
    {
        internal StreamProfile? High { get; } = highStreamProfile;

        internal StreamProfile? Low { get; } = lowStreamProfile;

        /// <summary>
        /// Having only one of the two profiles counts as having no profiles.
        /// </summary>
        internal bool HasProfiles => Low != null && High != null;
    }
}
