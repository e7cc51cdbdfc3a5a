/*
 * Exposes the action-rule client in terms of the app's own Device type. Each method checks its
 * arguments, converts the Device to its Vapix form through the injected converter, and forwards
 * the call with the caller's cancellation token. List results are copied into immutable arrays, so
 * callers get a fixed snapshot rather than the client's own collection. Schedules are added and
 * removed through the string id that the client returns, while action rules are removed by passing
 * the rule object itself.
 */
using Telvonex.Core.Contracts;
using Telvonex.Vapix.ActionRules;
using System;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using Telvonex.Vapix.ActionRules.Schedules;
using Telvonex.Vapix.ActionRules.Events;

namespace CameraCompanion.Wrappers.Vapix.ActionRules.Private
{
    internal class ActionRuleClientWrapper : IActionRuleClientWrapper
    {
        private readonly IActionRuleClient actionRuleClient;
        private readonly IToVapixDeviceConverter toVapixDeviceConverter;

        public ActionRuleClientWrapper(IActionRuleClient actionRuleClient, IToVapixDeviceConverter toVapixDeviceConverter)
        {
            this.actionRuleClient = actionRuleClient;
            this.toVapixDeviceConverter = toVapixDeviceConverter;
        }

        public async Task AddActionRuleAsync(Devices.Device device, ActionRule actionRule, CancellationToken ct)
        {
            // Both arguments are checked before conversion, so a null rule fails before the device
            // is touched.
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));
            
            // Conversion happens on every call, and no Vapix device is kept between calls.
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await actionRuleClient.AddActionRuleAsync(vapixDevice, actionRule, ct);
        }

        public async Task RemoveActionRuleAsync(Devices.Device device, ActionRule actionRule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));
            
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await actionRuleClient.RemoveActionRuleAsync(vapixDevice, actionRule, ct);
        }

        public async Task<IImmutableList<ActionRule>> ListActionRulesAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // ToImmutableArray copies the returned sequence once, so later changes to the client's
            // collection do not reach the caller, and an empty result gives an empty array.
            return (await actionRuleClient.ListActionRulesAsync(vapixDevice, ct)).ToImmutableArray();
        }

        public async Task<string> AddScheduleAsync(Devices.Device device, Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(schedule, nameof(schedule));
            
            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            // The returned string is the schedule id that RemoveScheduleAsync takes later to
            // delete this schedule.
            return await actionRuleClient.AddScheduleAsync(vapixDevice, schedule, ct);
        }

        public async Task RemoveScheduleAsync(Devices.Device device, string scheduleId, CancellationToken ct)
        {
            // Only the device is checked, and scheduleId goes to the client as given.
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await actionRuleClient.RemoveScheduleAsync(vapixDevice, scheduleId, ct);
        }

        public async Task<IImmutableList<Schedule>> ListSchedulesAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return (await actionRuleClient.ListSchedulesAsync(vapixDevice, ct)).ToImmutableArray();
        }

        public async Task<IImmutableList<Topic>> GetEventDescriptionsAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return (await actionRuleClient.GetEventDescriptionsAsync(vapixDevice, ct)).ToImmutableArray();
        }

        public async Task<IImmutableList<string>> GetActionTemplateIdsAsync(Devices.Device device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            return (await actionRuleClient.GetActionTemplateIdsAsync(vapixDevice, ct)).ToImmutableArray();
        }

        /// <summary>
        /// virtualPort is unsigned, so a negative port cannot be passed, and state is forwarded as
        /// given to set that virtual input on or off.
        /// </summary>
        public async Task ChangeVirtualInputStateAsync(Devices.Device device, uint virtualPort, bool state, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            var vapixDevice = toVapixDeviceConverter.ToVapixDevice(device);
            await actionRuleClient.ChangeVirtualInputStateAsync(vapixDevice, virtualPort, state, ct);
        }
    }
}
