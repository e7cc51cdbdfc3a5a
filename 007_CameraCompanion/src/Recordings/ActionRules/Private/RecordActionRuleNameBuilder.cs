/*
 * Builds and parses the names this companion gives to its recording action rules and actions. Rule
 * names have the form prefix_serial_index, with a prefix such as ACC_Continuous, ACC_Motion or
 * ACC_Optimized. The Camera overloads only pass on the camera's serial number and video source
 * index. TryGetSerial reverses the naming by taking the serial from the third underscore-separated
 * part.
 */
using System;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using Common;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal class RecordActionRuleNameBuilder : IRecordActionRuleNameBuilder
    {
        /// <summary>
        /// The prefixes contain one underscore, so "ACC_Motion_S_0" splits into ACC, Motion, S and
        /// 0, and the serial is at index 2.
        /// </summary>
        private const int SerialNumberPositionIndex = 2;

        public string GetContinuousActionRuleName(Camera camera)
        {
            return GetContinuousActionRuleName(camera.SerialNumber, camera.VideoSourceIndex);
        }

        public string GetContinuousActionRuleName(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetActionRuleName("ACC_Continuous", serialNumber, videoSourceIndex);
        }

        public string GetMotionActionRuleName(Camera camera)
        {
            return GetMotionActionRuleName(camera.SerialNumber, camera.VideoSourceIndex);
        }

        public string GetMotionActionRuleName(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetActionRuleName("ACC_Motion", serialNumber, videoSourceIndex);
        }

        public string GetOptimizedActionRuleName(Camera camera)
        {
            return GetOptimizedActionRuleName(camera.SerialNumber, camera.VideoSourceIndex);
        }

        public string GetOptimizedActionRuleName(SerialNumber serialNumber, uint videoSourceIndex)
        {
            return GetActionRuleName("ACC_Optimized", serialNumber, videoSourceIndex);
        }

        public string GetActionName(RecordingType recordingType)
        {
            if (recordingType == RecordingType.Continuous)
            {
                return "ACC_ContinuousAction";
            }
            if (recordingType.IsMotionOrCustomType())
            {
                return "ACC_MotionAction";
            }

            // Every type other than continuous, motion or custom has no action name.
            throw new VapixProtocolException($"Unknown recording type {recordingType}");
        }

        public bool TryGetSerial(string actionRuleName, out SerialNumber serialNumber)
        {
            var contract = Parameter.RequiresNotNull(actionRuleName);
            var split = actionRuleName.Split('_');
            // It accepts only names with exactly four parts that begin with "ACC_" and have a
            // valid companion serial in part 2. Any other name yields a null serial and false. A
            // serial containing an underscore changes the part count, so it is never matched.
            serialNumber = (split.Length == 4 && actionRuleName.StartsWith("ACC_", StringComparison.Ordinal) && SerialNumber.IsValidCompanionSerialNumber(split[SerialNumberPositionIndex]))
                ? split[SerialNumberPositionIndex] : null;
            return !string.IsNullOrEmpty(serialNumber);
        }

        private static string GetActionRuleName(string name, SerialNumber serialNumber, uint videoSourceIndex)
        {
            // The invariant culture fixes how the numeric index is formatted, whatever the current
            // culture is.
            return FormattableString.Invariant($"{name}_{serialNumber}_{videoSourceIndex}");
        }
    }
}
