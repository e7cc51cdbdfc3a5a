/*
 * Pairs a device serial number with the action rules read for it, and refuses to be built without
 * at least one rule.
 */
namespace CameraCompanion.Recordings.ActionRules
{
    using System.Collections.Immutable;
    using System.Linq;

    using Telvonex.Core.Contracts;
    using Telvonex.Vapix.ActionRules;

    using global::Common;

    public class DeviceActionRules
    {
        public DeviceActionRules(SerialNumber serialNumber, IImmutableList<ActionRule> actionRules)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNull(actionRules);
            // Runs after the null check, because calling Any() on a null list would throw before
            // this precondition could report it.
            Parameter.Requires(actionRules.Any());

            this.SerialNumber = serialNumber;
            this.ActionRules = actionRules;
        }

        public SerialNumber SerialNumber { get; }

        public IImmutableList<ActionRule> ActionRules { get; }
    }
}
