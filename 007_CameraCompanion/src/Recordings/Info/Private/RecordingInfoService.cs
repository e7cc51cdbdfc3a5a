/*
 * Builds the two recording descriptions of a camera, motion first and then continuous. It first
 * picks the device whose action rules apply: the first device reported, or the camera's own serial
 * number when there is none. It then loads that device's stream profiles. For each mode, it
 * matches the mode's action rules to the device and finds the stream profile name, either from the
 * rule's stream options or from a default derived from its recording group. It also reads the
 * schedules and produces a valid or an invalid info. An unknown camera yields an empty list, not
 * two invalid entries.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules.Actions.V2;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.CacheService;
using CameraCompanion.Media.StreamProfiles;
using CameraCompanion.Recordings.ActionRules;
using CameraCompanion.Recordings.ActionRules.RecordingGroups;
using CameraCompanion.Recordings.Schedules;

namespace CameraCompanion.Recordings.Info.Private
{
    internal class RecordingInfoService : IRecordingInfoService
    {
        /// <summary>
        /// Query key read from the stream_options parameter value to name the stream profile.
        /// </summary>
        private const string ParameterStreamProfile = "streamprofile";
        private const string ParameterStreamOptions = "stream_options";

        private readonly ICameraService cameraService;
        private readonly IScheduleCacheService scheduleCache;
        private readonly IRecordActionRuleCacheService recordActionRuleCacheService;
        private readonly IStreamProfilesCacheService streamProfilesCache;
        private readonly IActionRuleParser recordActionRuleParser;
        private readonly IDefaultStreamProfileService defaultStreamProfileService;

        public RecordingInfoService(
            ICameraService cameraService,
            IScheduleCacheService scheduleCache,
            IRecordActionRuleCacheService recordActionRuleCacheService,
            IStreamProfilesCacheService streamProfilesCache,
            IActionRuleParser recordActionRuleParser,
            IDefaultStreamProfileService defaultStreamProfileService)
        {
            this.cameraService = cameraService;
            this.scheduleCache = scheduleCache;
            this.recordActionRuleCacheService = recordActionRuleCacheService;
            this.streamProfilesCache = streamProfilesCache;
            this.recordActionRuleParser = recordActionRuleParser;
            this.defaultStreamProfileService = defaultStreamProfileService;
        }

        public async Task<IImmutableList<IRecordingInfo>> GetRecordingInfoListAsync(CameraId cameraId)
        {
            var camera = cameraService.TryGetCamera(cameraId);
            if (camera == null) return ImmutableArray<IRecordingInfo>.Empty;

            var actionRules = await recordActionRuleCacheService.GetActionRulesAsync(camera);
            // Several devices holding rules for one camera is only logged; processing continues
            // with the first device.
            if (actionRules.Count > 1)
            {
                Log.Warn($"Action rules on multiple devices exist for {camera.SerialNumber}. " +
                         $"Action rules found on {string.Join(", ", actionRules.Select(g => g.SerialNumber))}");
            }

            // Without any action rules, the camera's own serial number is used for the profile and
            // rule lookups.
            string serialNumber = actionRules.FirstOrDefault()?.SerialNumber ?? camera.SerialNumber;

            return await GetRecordingInfoConfigurationOnDeviceAsync(serialNumber, camera);
        }

        private async Task<IImmutableList<IRecordingInfo>> GetRecordingInfoConfigurationOnDeviceAsync(string onDeviceSerialNumber, Camera camera)
        {
            var cameraStreamProfiles = await streamProfilesCache.GetStreamProfilesAsync(camera.Id);

            // SingleOrDefault throws if two entries share the serial number; a missing entry gives
            // an empty list, so every mode later finds no profile and is reported invalid.
            var streamProfiles =
                cameraStreamProfiles.SingleOrDefault(d => d.OnDevice.SerialNumber == onDeviceSerialNumber)?.StreamProfiles ??
                ImmutableArray<StreamProfile>.Empty;

            // The awaits run one after the other, and their order sets the result order: motion at
            // index 0, continuous at index 1.
            var motionRecordingInfo = await GetRecordingInfoAsync(onDeviceSerialNumber, camera, RecordingMode.Motion, streamProfiles);
            var continuousRecordingInfo = await GetRecordingInfoAsync(onDeviceSerialNumber, camera, RecordingMode.Continuous, streamProfiles);


            return ImmutableArray.Create(motionRecordingInfo, continuousRecordingInfo);
        }

        private async Task<IRecordingInfo> GetRecordingInfoAsync(
            string onDeviceSerialNumber,
            Camera camera,
            RecordingMode recordingMode,
            IImmutableList<StreamProfile> streamProfiles)
        {
            var actionRuleList = recordingMode == RecordingMode.Motion
                ? await recordActionRuleCacheService.GetMotionActionRulesAsync(camera)
                : await recordActionRuleCacheService.GetContinuousActionRulesAsync(camera);

            // Only the rules from the chosen device are used; rules found on other devices are
            // ignored.
            var actionRules = actionRuleList.FirstOrDefault(d => d.SerialNumber == onDeviceSerialNumber);

            if (actionRules == null)
            {
                return new InvalidRecordingInfo(camera.Id, recordingMode);
            }

            // A name that matches no profile in the device's list makes this mode invalid.
            var streamProfileName = ExtractStreamProfileName(actionRules.ActionRules);
            var streamProfile = streamProfiles.FirstOrDefault(p => p.Name == streamProfileName);

            if (streamProfile == null)
            {
                return new InvalidRecordingInfo(camera.Id, recordingMode);
            }

            // Only motion asks the parser for a type; any other mode reports Continuous.
            var recordingType = recordingMode == RecordingMode.Motion
                ? recordActionRuleParser.GetMotionRecordingType(actionRules.ActionRules)
                : RecordingType.Continuous;

            // Actions that name a recording group; only the first one decides the group below.
            var recordingGroupActionRules = actionRules.ActionRules
                .Select(ar => ar.Action)
                .OfType<RecordWithRecordingGroup>()
                .ToImmutableArray();


            // Both schedule lookups run before the group check, so each valid result carries them.
            var availableSchedules = await scheduleCache.GetAvailableSchedulesAsync(onDeviceSerialNumber);
            var usedSchedule = await scheduleCache.GetScheduleAsync(onDeviceSerialNumber, actionRules.ActionRules);

            // Rules without a recording group are still valid, with a null group.
            if (!recordingGroupActionRules.Any())
            {
                return new ValidRecordingInfo(camera.Id, streamProfile, actionRules, availableSchedules, usedSchedule, recordingMode, recordingType, null);
            }

            var recordingGroupId = recordingGroupActionRules.First().RecordingGroupId;
            // A group id that cannot be parsed makes the info invalid, even though a stream
            // profile was found.
            if (RecordingGroupId.TryParse(recordingGroupId, out var recordingGroup))
            {
                return new ValidRecordingInfo(camera.Id, streamProfile, actionRules, availableSchedules, usedSchedule, recordingMode, recordingType, recordingGroup);
            }

            return new InvalidRecordingInfo(camera.Id, recordingMode);
        }

        private string ExtractStreamProfileName(IEnumerable<Telvonex.Vapix.ActionRules.ActionRule> actionRules)
        {
            // Only the first rule is inspected; a null or empty sequence gives a null name.
            var actionRule = actionRules?.FirstOrDefault();
            if (actionRule == null)
            {
                return null;
            }

            // The value is a query string, so "resolution=1920x1080&streamprofile=High" gives
            // "High".
            var streamOptions = actionRule.Action.Parameters[ParameterStreamOptions];
            if (streamOptions != null)
            {
                // If stream options exist but lack the streamprofile key, Get returns null and no
                // default profile is tried.
                return HttpUtility.ParseQueryString(streamOptions).Get(ParameterStreamProfile);
            }

            // Without stream options, the default profile name is derived from the recording
            // group's quality, serial number and video source index.
            var recordingGroupId = recordActionRuleParser.ParseRecordingGroupId(actionRule);
            if (recordingGroupId.HasValue)
            {
                return defaultStreamProfileService.GetDefaultProfileName(
                    recordingGroupId.Value.Quality,
                    recordingGroupId.Value.SerialNumber,
                    recordingGroupId.Value.VideoSourceIndex);
            }

            // A null name matches no profile for the caller, so the mode is reported invalid.
            return null;
        }
    }
}
