/*
 * Sets a virtual input port on a device through the action rule client wrapper, mapping PortState
 * to a flag: Active sends true, any other state except Unknown sends false, and Unknown is
 * rejected before any call. The wrapper's task is returned unawaited, with the cancellation token
 * passed straight through.
 */
namespace CameraCompanion.LiveView.CustomActions.Private
{
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;

    using CameraCompanion.Devices;
    using CameraCompanion.Devices.IOPorts;
    using CameraCompanion.Wrappers.Vapix.ActionRules;

    internal class VirtualInputService : IVirtualInputService
    {
        private readonly IActionRuleClientWrapper actionRuleClientWrapper;

        public VirtualInputService(IActionRuleClientWrapper actionRuleClientWrapper)
        {
            this.actionRuleClientWrapper = actionRuleClientWrapper;
        }

        public Task ChangeVirtualPortStateAsync(Device device, uint virtualPort, PortState desiredState, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.Requires(desiredState != PortState.Unknown);

            // Logged before the request, so the entry appears even if the change later fails.
            Log.Info($"Changing virtual port {virtualPort} state to {desiredState} on {device}");
            return this.actionRuleClientWrapper.ChangeVirtualInputStateAsync(device, virtualPort, desiredState == PortState.Active, ct);
        }
    }
}
