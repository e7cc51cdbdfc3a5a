/*
 * Produces the names given to continuous, motion and optimized recording action rules and to their
 * actions, and reads a serial number back out of a rule name.
 */
using System.Collections.Immutable;
using Telvonex.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules.Events;
using Common;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IRecordActionRuleNameBuilder
    {
        /// <summary>
        /// Each rule kind has two overloads: one taking a Camera and one taking a serial number
        /// plus a video source index.
        /// </summary>
        string GetContinuousActionRuleName(Camera camera);

        string GetContinuousActionRuleName(SerialNumber serialNumber, uint videoSourceIndex);

        string GetMotionActionRuleName(Camera camera);

        string GetMotionActionRuleName(SerialNumber serialNumber, uint videoSourceIndex);

        string GetOptimizedActionRuleName(Camera camera);

        string GetOptimizedActionRuleName(SerialNumber serialNumber, uint videoSourceIndex);

        string GetActionName(RecordingType recordingType);

        /// <summary>
        /// Follows the Try pattern: it returns false when no serial can be read from the name, and
        /// the out value should then not be used.
        /// </summary>
        bool TryGetSerial(string actionRuleName, out SerialNumber serialNumber);
    }
}
