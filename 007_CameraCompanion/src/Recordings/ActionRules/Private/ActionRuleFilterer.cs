/*
 * Classifies action rules by their names alone. A rule counts as recording-related when its name
 * starts with ACC_Continuous, ACC_Motion or ACC_Optimized. The per-camera predicates work in one
 * of two ways. With a video source index, they compare against the exact name from the name
 * builder. Without one, they accept that prefix when the serial number's text appears anywhere in
 * the name. The Filter methods apply these predicates and copy the matches into new immutable
 * arrays, keeping their original order.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Vapix.ActionRules;
using Common;

namespace CameraCompanion.Recordings.ActionRules.Private
{
    internal sealed class ActionRuleFilterer : IActionRuleFilterer
    {
        private readonly IRecordActionRuleNameBuilder actionRuleNameBuilder;

        public ActionRuleFilterer(IRecordActionRuleNameBuilder actionRuleNameBuilder)
        {
            this.actionRuleNameBuilder = actionRuleNameBuilder;
        }

        public bool IsRecordActionRule(ActionRule actionRule)
        {
            // Checks only the prefix, so rules of every camera pass; no serial number is involved
            // here.
            return actionRule.Name.StartsWith("ACC_Continuous", StringComparison.Ordinal) ||
                   actionRule.Name.StartsWith("ACC_Motion", StringComparison.Ordinal) ||
                   actionRule.Name.StartsWith("ACC_Optimized", StringComparison.Ordinal);
        }

        public Func<ActionRule, bool> IsContinuous(SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            // The pattern matches only when the nullable has a value, binding it to index; null
            // falls through to the looser prefix-and-serial match below.
            if (videoSourceIndex is uint index)
            {
                // The expected name is built once, outside the lambda, so the returned predicate
                // does a plain ordinal equality per rule.
                var name = actionRuleNameBuilder.GetContinuousActionRuleName(serialNumber, index);

                return actionRule => actionRule.Name.Equals(name, StringComparison.Ordinal);
            }

            // Without an index, rules for every video source of this serial match, because only
            // the prefix and the presence of the serial text are checked.
            return actionRule => actionRule.Name.Contains(serialNumber.ToString()) && actionRule.Name.StartsWith("ACC_Continuous", StringComparison.Ordinal);
        }

        public Func<ActionRule, bool> IsMotion(SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            if (videoSourceIndex is uint index)
            {
                var name = actionRuleNameBuilder.GetMotionActionRuleName(serialNumber, index);

                return actionRule => actionRule.Name.Equals(name, StringComparison.Ordinal);
            }

            // Same loose match as for continuous rules, using the motion prefix.
            return actionRule => actionRule.Name.Contains(serialNumber.ToString()) && actionRule.Name.StartsWith("ACC_Motion", StringComparison.Ordinal);
        }

        public Func<ActionRule, bool> IsOptimized(SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            if (videoSourceIndex is uint index)
            {
                var name = actionRuleNameBuilder.GetOptimizedActionRuleName(serialNumber, index);

                return actionRule => actionRule.Name.Equals(name, StringComparison.Ordinal);
            }

            // Same loose match as for continuous rules, using the optimized prefix.
            return actionRule => actionRule.Name.Contains(serialNumber.ToString()) && actionRule.Name.StartsWith("ACC_Optimized", StringComparison.Ordinal);
        }

        public Func<ActionRule, bool> IsRecordingRule(SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            // The three predicates are built once here and captured, so the name builder is not
            // called again for each rule.
            var isOptimized = IsOptimized(serialNumber, videoSourceIndex);
            var isMotion = IsMotion(serialNumber, videoSourceIndex);
            var isContinuous = IsContinuous(serialNumber, videoSourceIndex);

            // Evaluation stops at the first predicate that matches, in the order optimized,
            // motion, continuous.
            return a => isOptimized(a) || isMotion(a) || isContinuous(a);
        }

        public IImmutableList<ActionRule> FilterOnContinuousActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            return actionRules.Where(IsContinuous(serialNumber, videoSourceIndex)).ToImmutableArray();
        }

        public IImmutableList<ActionRule> FilterOnMotionActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            return actionRules.Where(IsMotion(serialNumber, videoSourceIndex)).ToImmutableArray();
        }

        public IImmutableList<ActionRule> FilterOnOptimizedActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            return actionRules.Where(IsOptimized(serialNumber, videoSourceIndex)).ToImmutableArray();
        }

        public IImmutableList<ActionRule> FilterOnAccActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber)
        {
            // Takes no video source index and accepts any ACC_ prefix, so LED rules and the three
            // recording kinds for this serial all pass.
            return actionRules.Where(rule => rule.Name.StartsWith("ACC_", StringComparison.Ordinal) && rule.Name.Contains((string)serialNumber)).ToImmutableArray();
        }

        public IImmutableList<ActionRule> FilterOnRecordingActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null)
        {
            return actionRules.Where(IsRecordingRule(serialNumber, videoSourceIndex)).ToImmutableArray();
        }

        public IImmutableList<ActionRule> FilterOnLedActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber)
        {
            // Matches rules whose name starts with ACC_LED and contains the serial number; the
            // source index plays no part.
            return actionRules.Where(a => a.Name.StartsWith("ACC_LED", StringComparison.Ordinal) && a.Name.Contains((string)serialNumber)).ToImmutableArray();
        }
    }
}
