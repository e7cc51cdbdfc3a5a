/*
 * Treats an action rule as a custom action when its start event topic filter, or the topic filter
 * of any condition, contains "VirtualInput".
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System.Linq;

    using Telvonex.Vapix.ActionRules;

    internal static class ActionRuleExtensions
    {
        private const string CustomActionIdentifier = "VirtualInput";

        internal static bool IsCustomAction(this ActionRule actionRule)
        {
            if (actionRule.StartEventDescription != null && actionRule.StartEventDescription.TopicFilter.Contains(CustomActionIdentifier))
            {
                return true;
            }

            // A rule with no start match and null conditions is not a custom action.
            return actionRule.ConditionDescriptions != null && actionRule.ConditionDescriptions.Any(cd => cd.TopicFilter.Contains(CustomActionIdentifier));
        }
    }
}
