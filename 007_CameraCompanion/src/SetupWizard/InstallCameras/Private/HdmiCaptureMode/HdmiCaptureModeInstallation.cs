/*
 * Switches a camera's sensor capture mode to an HDMI mode and then points its image channel and
 * video output at a panorama or quad view chosen from the tilt orientation. The entry point reads
 * three device parameters in one request and condenses them into an HdmiCaptureModeInfo. Only when
 * HDMI is not already the current mode does it write the mode, wait 20 s and restart the device.
 * Video source configuration then selects the image channel, waits 10 s, sets the output source,
 * clears cached resolutions and removes that source's stream profiles. VapixException failures are
 * logged and published through the mediator as FailedToConfigureHdmiCaptureMode rather than
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Param.ParameterDefinitions;
using Telvonex.Vapix.Parameters.Properties;
using CameraCompanion.Cameras.TiltOrientations;
using CameraCompanion.Common.Delay;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Restart;
using CameraCompanion.Devices.VideoOutput;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using CameraCompanion.SetupWizard.Finish;
using CameraCompanion.Settings;
using CameraCompanion.Wrappers.Vapix.Param;
using Common.Mediating;
using Common.Telemetry;
using Common.Settings;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.HdmiCaptureMode
{
    internal class HdmiCaptureModeInstallation : IHdmiCaptureModeInstallation
    {
        /// <summary>
        /// Pause between writing the capture mode and restarting the device.
        /// </summary>
        private static readonly TimeSpan TimeForCaptureModeChangesToBeApplied = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Pause between selecting the image channel and switching the video output source.
        /// </summary>
        private static readonly TimeSpan TimeForImageSettingChangesToBeApplied = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Used two ways: the output type must equal this exactly, while a capture mode qualifies
        /// if its description contains it in any letter case.
        /// </summary>
        private const string HdmiIdentifier = "HDMI";
        /// <summary>
        /// Video output source names, matched exactly against the names the video output service
        /// returns; Wall picks Panorama, every other orientation picks Quad View.
        /// </summary>
        private const string VideoSourcePanorama = "Panorama";
        private const string VideoSourceQuadView = "Quad View";
        /// <summary>
        /// Image channel descriptions, matched exactly (ordinal) against the ValueList values of
        /// ImageChannelSet.Selected; these differ from the video source names above.
        /// </summary>
        private const string ImageChannelQuadViewIdentifier = "Quad";
        private const string ImageChannelPanoramaIdentifier = "Panorama";
        private const string ImageChannelSetSelectedParameter = "ImageChannelSet.Selected";
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly IResolutionsService resolutionsService;
        private readonly IStreamProfileService streamProfileService;
        private readonly IVideoOutputService videoOutputService;
        private readonly IDelayService delayService;
        private readonly IConfigureHdmiSetting configureHdmiSetting;
        private readonly IDeviceRestarter deviceRestarter;
        private readonly IMediator mediator;

        public HdmiCaptureModeInstallation(
            IParamClientWrapper paramClientWrapper, 
            IResolutionsService resolutionsService,
            IStreamProfileService streamProfileService,
            IVideoOutputService videoOutputService,
            IDelayService delayService,
            IConfigureHdmiSetting configureHdmiSetting,
            IDeviceRestarter deviceRestarter,
            IMediator mediator)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.resolutionsService = resolutionsService;
            this.streamProfileService = streamProfileService;
            this.videoOutputService = videoOutputService;
            this.delayService = delayService;
            this.configureHdmiSetting = configureHdmiSetting;
            this.deviceRestarter = deviceRestarter;
            this.mediator = mediator;
        }

        public Task SetHdmiCaptureModeIfSupportedAsync(Device device, TiltOrientation tiltOrientation, uint videoSourceIndex, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device);

            return Log.Context(async () =>
            {
                // When the setting is off, nothing is read from or written to the device.
                if (!configureHdmiSetting.Value)
                {
                    Log.Info($"Skipping HDMI configuration for {device} due to application setting.");
                    return;
                }

                var captureModeInfo = await RetrieveHdmiCaptureModeInfoAsync(device, videoSourceIndex, ct);
                // Stops for devices without HDMI support and for devices whose CaptureModeSet flag
                // is already true; no failure is reported in either case.
                if (!captureModeInfo.IsCaptureModeSupported || captureModeInfo.IsCaptureModeSet)
                {
                    return;
                }

                // For HdmiPreselected the capture mode write and the restart are skipped, but the
                // video source is still configured below.
                if (!captureModeInfo.IsHdmiCaptureModeAlreadySelected)
                {
                    Log.Info($"Setting HDMI Capture mode on device {device}.");
                    if (!await SetHdmiCaptureModeAsync(device, videoSourceIndex, captureModeInfo.HdmiCaptureModeValue, ct))
                    {
                        NotifyInstallationProgressForDevice(device,
                            DeviceInstallationStatus.FailedToConfigureHdmiCaptureMode, StatusType.Error);
                        return;
                    }

                    // Need to wait a while for the changes to come into effect
                    await delayService.WaitAsync(TimeForCaptureModeChangesToBeApplied, ct);

                    // A VapixException during restart reports the failure but does not stop the
                    // run, so video source configuration still follows; other exception types
                    // propagate.
                    try
                    {
                        await deviceRestarter.RestartAsync(device, ct);
                    }
                    catch (VapixException e)
                    {
                        // Do not strictly need to do restart. Do as much as possible. 
                        NotifyInstallationProgressForDevice(device,
                            DeviceInstallationStatus.FailedToConfigureHdmiCaptureMode, StatusType.Error);
                        Log.Error($"Error when trying to restart {device}. {e}");
                    }

                }

                // Reached both after a fresh capture mode write and when HDMI was already the
                // current mode.
                await ConfigureHdmiVideoSourceAsync(device, tiltOrientation, videoSourceIndex, ct);
            });
        }

        private async Task ConfigureHdmiVideoSourceAsync(Device device, TiltOrientation tiltOrientation, uint videoSourceIndex, CancellationToken ct)
        {
            // NotApplicable returns after a warning only, without a failure notification.
            if (tiltOrientation == TiltOrientation.NotApplicable)
            {
                Log.Warn($"Invalid tilt orientation to configure HDMI Capture Mode on {device}.");
                return;
            }
            
            try
            {
                // UpdateImageChannelAsync returns false when the channel list or the wanted
                // channel is missing; a VapixException from its reads or writes lands in the catch
                // below.
                if (!await UpdateImageChannelAsync(device, tiltOrientation, ct))
                {
                    NotifyInstallationProgressForDevice(device,
                        DeviceInstallationStatus.FailedToConfigureHdmiCaptureMode, StatusType.Error);
                    return;
                }

                // Need to wait here. 
                await delayService.WaitAsync(TimeForImageSettingChangesToBeApplied, ct);
                
                // Only a successful video source switch returns early; a false result or a
                // VapixException falls through to the single failure notification at the end.
                if (await SetVideoSourceAsync(device, tiltOrientation, ct))
                {
                    await ResetAfterChangedCaptureModeAsync(device, videoSourceIndex, ct);
                    
                    return;
                }
            }
            catch (VapixException e)
            {
                Log.Error($"Error when configuring HDMI Capture Mode on {device}. {e}");
            }

            NotifyInstallationProgressForDevice(device, DeviceInstallationStatus.FailedToConfigureHdmiCaptureMode, StatusType.Error);
        }

        private async Task<HdmiCaptureModeInfo> RetrieveHdmiCaptureModeInfoAsync(Device device, uint videoSourceIndex, CancellationToken ct)
        {
            ParameterTree parameterTree = await TryGetParametersAsync(device, videoSourceIndex, ct);
            // Null means the request threw a VapixException; this case is also recorded as a
            // telemetry trace event.
            if (parameterTree == null)
            {
                Log.Warn($"Skipping set of HDMI CaptureMode. Failed to retrieve current configuration from {device}.");
                Track.Event(TelemetryCategory.Trace, TelemetryLabel.HdmiCaptureModeParametersUnavailable);
                return HdmiCaptureModeInfo.NotSupported;
            }

            // A missing or non-bool CaptureModeSet parameter is taken as the device lacking
            // capture mode support.
            if (!TryGetCaptureModeSetParameter(parameterTree, out var captureModeSetParameter))
            {
                Log.Info($"Failed to get IsCaptureModeSet parameter. Probably not supported on {device}.");
                return HdmiCaptureModeInfo.NotSupported;
            }
            if (captureModeSetParameter.Value)
            {
                Log.Info($"Skipping set of HDMI CaptureMode. Capture mode already set on {device}. ");
                return HdmiCaptureModeInfo.AlreadySet;
            }

            // A missing output type and any value other than exactly "HDMI" are both treated as
            // unsupported.
            if (!TryGetVideoOutputTypeParameter(parameterTree, out var videoOutputTypeParameter) || videoOutputTypeParameter.Value != HdmiIdentifier)
            {
                Log.Info($"Video output not supported on {device}.");
                return HdmiCaptureModeInfo.NotSupported;
            }
            
            // If the capture mode parameter is missing, an empty EnumParameter comes back, so the
            // HDMI lookup on the next line decides support.
            EnumParameter enumParameter = ExtractSupportedCaptureModes(device, videoSourceIndex, parameterTree);
            if (!TryGetHdmiCaptureModeValue(enumParameter, out var hdmiCaptureModeValue))
            {
                Log.Info($"HDMI CaptureMode not supported on device: {device}");
                return HdmiCaptureModeInfo.NotSupported;
            }

            // Example: ValueList holds keys "1" and "2", with "2" described as "HDMI 1080p"; a
            // current value of "2" gives HdmiPreselected, while "1" gives a result that carries
            // "2" as the mode to write. CaptureModeSet is always false here because true returned
            // earlier.
            return enumParameter.Value == hdmiCaptureModeValue ? HdmiCaptureModeInfo.HdmiPreselected : new HdmiCaptureModeInfo(true, captureModeSetParameter.Value, false, hdmiCaptureModeValue);
        }
        
        private async Task<ParameterTree> TryGetParametersAsync(Device device, uint videoSourceIndex, CancellationToken ct)
        {
            var requestParameters = GetRequestParameters(videoSourceIndex);

            try
            {
                // Any VapixException from the read becomes null, which the caller maps to
                // NotSupported.
                return await paramClientWrapper.GetParameterDefinitionsAsync(device, requestParameters, ct);
            }
            catch (VapixException)
            {
                return null;
            }
        }

        private static EnumParameter ExtractSupportedCaptureModes(Device device, uint videoSourceIndex, ParameterTree parameterTree)
        {
            var enumParameter = ParseSupportedCaptureModes(parameterTree, videoSourceIndex);
            if (enumParameter != null)
            {
                return enumParameter;
            }

            Log.Warn(string.Format(CultureInfo.InvariantCulture, "Failed to retrieve supported capture modes on device: {0}", device));
            return new EnumParameter();
        }

        /// <summary>
        /// One request fetches the capture mode of this video source, the system CaptureModeSet
        /// flag and the video output type.
        /// </summary>
        private static string[] GetRequestParameters(uint videoIndex)
        {
            return new[]
            {
                ImageSource.I((int)videoIndex).Sensor.CaptureMode,
                Telvonex.Vapix.Parameters.System.CaptureModeSet,
                VideoOutputControl.OutputType
            };
        }

        private static NameValueCollection GetSetCaptureModeParameterCollection(uint videoSourceIndex, string captureMode)
        {
            return new NameValueCollection()
            {
                { GetCaptureModeParameterName(videoSourceIndex), captureMode }
            };
        }
        
        private static bool TryGetCaptureModeSetParameter(ParameterTree parameterTree, out BoolParameter captureModeSetParameter)
        {
            // Null when the parameter is absent or is not a BoolParameter.
            captureModeSetParameter = parameterTree.Parameters(Telvonex.Vapix.Parameters.System.CaptureModeSet).FirstOrDefault() as BoolParameter;
            return captureModeSetParameter != null;
        }
        
        private static bool TryGetVideoOutputTypeParameter(ParameterTree parameterTree, out StringParameter videoOutputType)
        {
            videoOutputType = parameterTree.Parameters(VideoOutputControl.OutputType).FirstOrDefault() as StringParameter;
            return videoOutputType != null;
        }

        private static EnumParameter ParseSupportedCaptureModes(ParameterTree parameterTree, uint videoSourceIndex)
        {
            // Searches the whole tree by full name for this video source's capture mode path; a
            // parameter that isn't an EnumParameter also gives null.
            return GetParameter(parameterTree.Parameters(), GetCaptureModeParameterName(videoSourceIndex)) as EnumParameter;
        }

        private static Telvonex.Vapix.Param.ParameterDefinitions.Parameter GetParameter(IEnumerable<Telvonex.Vapix.Param.ParameterDefinitions.Parameter> parameters, string parameterPath)
        {
            return parameters.FirstOrDefault(parameter => parameter.FullName == parameterPath);
        }

        private static bool TryGetHdmiCaptureModeValue(EnumParameter captureModeParameter, out string hdmiCaptureMode)
        {
            // Returns the key of the first entry whose description contains "HDMI" in any case;
            // with no match, FirstOrDefault yields a default pair whose Key is null, so the method
            // returns false.
            hdmiCaptureMode = captureModeParameter.ValueList.FirstOrDefault(kvp => kvp.Value.Contains(HdmiIdentifier, StringComparison.OrdinalIgnoreCase)).Key;
            return hdmiCaptureMode != null;
        }

        private async Task<bool> SetHdmiCaptureModeAsync(Device device, uint videoSourceIndex, string hdmiCaptureMode, CancellationToken ct) 
        {
            Log.Info($"Setting HDMI Capture Mode '{hdmiCaptureMode}' on {device}");
            try
            {
                // Writes only the capture mode of the given video source; a VapixException becomes
                // false so the caller can report the failure.
                await paramClientWrapper.SetParametersAsync(device, GetSetCaptureModeParameterCollection(videoSourceIndex, hdmiCaptureMode), ct);

                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Error when setting HDMI Capture Mode '{hdmiCaptureMode}' on {device}. {e}");
                return false;
            }
        }
        
        private async Task<bool> UpdateImageChannelAsync(Device device, TiltOrientation tiltOrientation, CancellationToken ct)
        {
            Log.Info($"Retrieving image channels from device {device}.");
            var imageChannel = await GetImageChannelsAsync(device, ct);
            if (imageChannel == null)
            {
                Log.Error($"Error when configuring HDMI Capture Mode on {device}. Unable to retrieve image channel.");
                return false;
            }
            
            var selectedImageChannel = SelectImageChannel(imageChannel, tiltOrientation);
            if (selectedImageChannel == null)
            {
                Log.Error($"Error when configuring HDMI Capture Mode on {device}. Unable to retrieve image channel.");
                return false;
            }
            
            // Writes the key of the chosen entry, not its description, to
            // ImageChannelSet.Selected.
            var nameValueCollection = new NameValueCollection
            {
                { ImageChannelSetSelectedParameter, selectedImageChannel }
            };
            await paramClientWrapper.SetParametersAsync(device, nameValueCollection, ct);
            
            return true;
        }

        private static string SelectImageChannel(EnumParameter imageChannels, TiltOrientation tiltOrientation)
        {
            // Wall selects the "Panorama" channel and every other orientation selects "Quad".
            return GetImageChannelValue(imageChannels, tiltOrientation == TiltOrientation.Wall ? ImageChannelPanoramaIdentifier : ImageChannelQuadViewIdentifier);
        }

        private static string GetImageChannelValue(EnumParameter imageChannels, string wantedImageChannel)
        {
            // SingleOrDefault needs at most one exact ordinal match; no match gives a null Key,
            // and two matching entries would make it throw.
            return imageChannels.ValueList.SingleOrDefault(kvp => kvp.Value.Equals(wantedImageChannel, StringComparison.Ordinal)).Key;
        }
        
        private async Task<bool> SetVideoSourceAsync(Device device, TiltOrientation tiltOrientation, CancellationToken ct)
        {
            var videoSources = await videoOutputService.GetVideoSourcesAsync(device, ct);
            var videoSourceName = tiltOrientation == TiltOrientation.Wall ? VideoSourcePanorama : VideoSourceQuadView;
            // An exact ordinal name match is required, and more than one source with the name
            // would make SingleOrDefault throw.
            var videoSource = videoSources.SingleOrDefault(vs => vs.Name.Equals(videoSourceName, StringComparison.Ordinal));
            if (videoSource == null)
            {
                // Logs every available source name to show why the lookup failed.
                Log.Warn($"Could not find video source {videoSourceName} on device {device}." +
                         "Existing video sources: " + string.Join(",", videoSources.Select(vs => vs.Name)));
                return false;
            }

            await videoOutputService.SetVideoSourceAsync(device, videoSource, ct);
            
            return true;
        }
        
        private async Task<EnumParameter> GetImageChannelsAsync(Device device, CancellationToken ct)
        {
            var parameters = new List<string> { ImageChannelSetSelectedParameter };
            // Not wrapped in a try block, so a VapixException here reaches the catch in
            // ConfigureHdmiVideoSourceAsync.
            var parameterTree = await paramClientWrapper.GetParameterDefinitionsAsync(device, parameters, ct);
            // Null when the parameter is absent or is not an EnumParameter; the caller turns that
            // into false.
            return parameterTree.Parameters(ImageChannelSetSelectedParameter).FirstOrDefault() as EnumParameter;
        }

        private async Task ResetAfterChangedCaptureModeAsync(Device device, uint videoSourceIndex, CancellationToken ct)
        {
            // Clears this device's cached resolutions first, so later lookups query the device
            // again instead of reusing cached values.
            resolutionsService.ClearCache(device);
            
            var profiles = await streamProfileService.GetStreamProfilesAsync(device, videoSourceIndex, ct);
            // Removes every stream profile the service returns for this video source.
            await streamProfileService.RemoveStreamProfilesAsync(device, profiles, ct);
        }

        private static string GetCaptureModeParameterName(uint videoSourceIndex)
        {
            return ImageSource.I((int)videoSourceIndex).Sensor.CaptureMode;
        }

        private void NotifyInstallationProgressForDevice(Device device, DeviceInstallationStatus status, StatusType statusType = StatusType.Trace)
        {
            // Sends the status through the mediator, keyed by the device serial number; every call
            // in this class passes StatusType.Error rather than the Trace default.
            mediator.NotifyNewData(new DeviceInstallStatusNotification(device.SerialNumber, status, statusType));
        }
        
        /// <summary>
        /// Result of the parameter checks: IsCaptureModeSet makes the caller stop,
        /// IsHdmiCaptureModeAlreadySelected skips the write and restart, and HdmiCaptureModeValue
        /// is the ValueList key to write.
        /// </summary>
        private class HdmiCaptureModeInfo
        {
            public HdmiCaptureModeInfo(bool isCaptureModeSupported, bool isCaptureModeSet, bool isHdmiCaptureModeAlreadySelected, string hdmiCaptureModeValue)
            {
                IsCaptureModeSupported = isCaptureModeSupported;
                IsCaptureModeSet = isCaptureModeSet;
                IsHdmiCaptureModeAlreadySelected = isHdmiCaptureModeAlreadySelected;
                HdmiCaptureModeValue = hdmiCaptureModeValue;
            }
            public bool IsCaptureModeSupported { get; }
            public bool IsCaptureModeSet { get; }
            public bool IsHdmiCaptureModeAlreadySelected { get; }
            public string HdmiCaptureModeValue { get;}

            /// <summary>
            /// Each preset property builds a new instance on every access; AlreadySet also marks
            /// HDMI as selected, but the caller stops on IsCaptureModeSet before that flag is read.
            /// </summary>
            public static HdmiCaptureModeInfo NotSupported => new HdmiCaptureModeInfo(false, false, false, null);
            public static HdmiCaptureModeInfo AlreadySet => new HdmiCaptureModeInfo(true, true, true, null);
            public static HdmiCaptureModeInfo HdmiPreselected => new HdmiCaptureModeInfo(true, false, true, null);
        }
    }
}
