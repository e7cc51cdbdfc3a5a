/*
 * Builds one CameraRecordConfiguration for each valid recording info of a camera. Recording infos
 * are fetched by camera id, and entries that are not ValidRecordingInfo are dropped. Each
 * remaining entry is parsed by the action rule parser and merged with its own stream profile and
 * available schedules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Info;
using Common;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RecordConfigurationService : IRecordConfigurationService
    {
        private readonly IRecordingInfoService recordingInfoService;
        private readonly IActionRuleParser actionRuleParser;

        public RecordConfigurationService(IRecordingInfoService recordingInfoService,
            IActionRuleParser actionRuleParser)
        {
            this.recordingInfoService = recordingInfoService;
            this.actionRuleParser = actionRuleParser;
        }

        public async Task<IList<CameraRecordConfiguration>> GetCameraRecordConfigurationsAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);
            return (await recordingInfoService.GetRecordingInfoListAsync(camera.Id).ConfigureAwait(false))
                .OfType<ValidRecordingInfo>()
                .Select(recordingInfo => BuildCameraRecordConfigs(camera, recordingInfo))
                .ToList();
        }

        private CameraRecordConfiguration BuildCameraRecordConfigs(Camera camera,
            ValidRecordingInfo validRecordingInfo)
        {
            // The serial number stored in the result comes from the device's action rules, while
            // rule matching below uses the camera's own serial number and video source index.
            var deviceSerialNumber = (string)validRecordingInfo.DeviceActionRules.SerialNumber;
            var actionRules = validRecordingInfo.DeviceActionRules.ActionRules;

            // Lists the names of every enabled rule on the device, not just the rules matching
            // this camera's recording rule name.
            var actionRuleNames = actionRules
                .Where(rule => rule.IsEnabled)
                .Select(rule => rule.Name)
                .ToList();

            // Continuous mode uses the continuous rule name; every other mode is treated as
            // motion, whose type is then refined from the rule conditions.
            var scheduledRecordConfiguration = validRecordingInfo.RecordingMode == RecordingMode.Continuous
                ? actionRuleParser.ParseContinuousActionRule(actionRules, (string)camera.SerialNumber,
                    camera.VideoSourceIndex)
                : actionRuleParser.ParseMotionActionRule(actionRules, camera.SerialNumber, camera.VideoSourceIndex);

            // The stream profile comes from the recording info rather than from the parsed rule.
            var recordConfiguration = new CameraRecordConfiguration(
                (SerialNumber)deviceSerialNumber,
                scheduledRecordConfiguration.RecordingType,
                validRecordingInfo.StreamProfile,
                scheduledRecordConfiguration.StorageId,
                scheduledRecordConfiguration.IsEnabled,
                validRecordingInfo.AvailableSchedules,
                scheduledRecordConfiguration.ActiveScheduleIds,
                scheduledRecordConfiguration.ConditionDescriptions,
                actionRuleNames,
                scheduledRecordConfiguration.RecordingGroupId);

            return recordConfiguration;
        }
    }
}
