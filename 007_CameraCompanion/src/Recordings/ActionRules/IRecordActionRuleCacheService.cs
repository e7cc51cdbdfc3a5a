/*
 * Returns cached recording action rules grouped as DeviceActionRules, looked up either by
 * SerialNumber or by Camera. The per-camera variants narrow the result to continuous, motion or
 * optimized rules.
 */
using System.Collections.Immutable;
using System.Threading.Tasks;
using Common;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.ActionRules
{
    internal interface IRecordActionRuleCacheService
    {
        Task<IImmutableList<DeviceActionRules>> GetActionRulesAsync(SerialNumber serialNumber);
        Task<IImmutableList<DeviceActionRules>> GetActionRulesAsync(Camera camera);
        Task<IImmutableList<DeviceActionRules>> GetContinuousActionRulesAsync(Camera camera);
        Task<IImmutableList<DeviceActionRules>> GetMotionActionRulesAsync(Camera camera);
        Task<IImmutableList<DeviceActionRules>> GetOptimizedActionRulesAsync(Camera camera);
        /// <summary>
        /// Answers with a bool instead of a list, for callers that only need to know whether an
        /// optimized rule is present.
        /// </summary>
        Task<bool> HasOptimizedActionRuleAsync(Camera camera);
    }
}
