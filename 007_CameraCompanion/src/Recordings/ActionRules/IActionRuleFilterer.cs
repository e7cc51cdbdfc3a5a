/*
 * Classifies and filters ActionRule objects for one device. It offers two styles. Predicate
 * factories take a serial number and an optional video source index and return a Func<ActionRule,
 * bool> for use with LINQ Where. List methods take an immutable list and return the matching
 * subset as an immutable list.
 */
using System;
using System.Collections.Immutable;
using Telvonex.Vapix.ActionRules;
using Common;

namespace CameraCompanion.Recordings.ActionRules
{
    public interface IActionRuleFilterer
    {
        /// <summary>
        /// Judges a single rule with no device or source argument, unlike the predicate factories
        /// below.
        /// </summary>
        bool IsRecordActionRule(ActionRule actionRule);
        /// <summary>
        /// Returns a predicate, not a result, so the serial and source are bound once and the
        /// predicate can be reused over many rules.
        /// </summary>
        Func<ActionRule, bool> IsContinuous(SerialNumber serialNumber, uint? videoSourceIndex = null);
        Func<ActionRule, bool> IsMotion(SerialNumber serialNumber, uint? videoSourceIndex = null);
        Func<ActionRule, bool> IsOptimized(SerialNumber serialNumber, uint? videoSourceIndex = null);
        Func<ActionRule, bool> IsRecordingRule(SerialNumber serialNumber, uint? videoSourceIndex = null);
        /// <summary>
        /// The Acc and Led filters take no video source index, unlike the motion, continuous,
        /// optimized and recording filters.
        /// </summary>
        IImmutableList<ActionRule> FilterOnAccActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber);
        IImmutableList<ActionRule> FilterOnLedActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber);
        IImmutableList<ActionRule> FilterOnMotionActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null);
        IImmutableList<ActionRule> FilterOnContinuousActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null);
        IImmutableList<ActionRule> FilterOnOptimizedActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null);
        IImmutableList<ActionRule> FilterOnRecordingActionRules(IImmutableList<ActionRule> actionRules, SerialNumber serialNumber, uint? videoSourceIndex = null);
    }
}
