// Stand-in for the maker's Vapix API (Telvonex.Vapix.ActionRules): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.ActionRules
{
    public class ActionRule
    {
    }

    public class EventDescription
    {
    }

    public interface IActionRuleClient
    {
        Task AddActionRuleAsync(VapixDevice device, ActionRule actionRule, CancellationToken ct);

        Task RemoveActionRuleAsync(VapixDevice device, ActionRule actionRule, CancellationToken ct);

        Task<IEnumerable<ActionRule>> ListActionRulesAsync(VapixDevice device, CancellationToken ct);

        Task<string> AddScheduleAsync(VapixDevice device, Schedules.Schedule schedule, CancellationToken ct);

        Task RemoveScheduleAsync(VapixDevice device, string scheduleId, CancellationToken ct);

        Task<IEnumerable<Schedules.Schedule>> ListSchedulesAsync(VapixDevice device, CancellationToken ct);

        Task<IEnumerable<Events.Topic>> GetEventDescriptionsAsync(VapixDevice device, CancellationToken ct);

        Task<IEnumerable<string>> GetActionTemplateIdsAsync(VapixDevice device, CancellationToken ct);

        Task ChangeVirtualInputStateAsync(VapixDevice device, uint virtualPort, bool active, CancellationToken ct);
    }

    internal class ActionRuleClient : IActionRuleClient
    {
        public Task AddActionRuleAsync(VapixDevice device, ActionRule actionRule, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"AddActionRuleAsync({actionRule})");
            return Task.CompletedTask;
        }

        public Task RemoveActionRuleAsync(VapixDevice device, ActionRule actionRule, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"RemoveActionRuleAsync({actionRule})");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<ActionRule>> ListActionRulesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<ActionRule>>(state.Load<List<ActionRule>>("ActionRule", new List<ActionRule>()).ToList());
        }

        public Task<string> AddScheduleAsync(VapixDevice device, Schedules.Schedule schedule, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult(state.Load<string>("AddSchedule"));
        }

        public Task RemoveScheduleAsync(VapixDevice device, string scheduleId, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"RemoveScheduleAsync({scheduleId})");
            return Task.CompletedTask;
        }

        public Task<IEnumerable<Schedules.Schedule>> ListSchedulesAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<Schedules.Schedule>>(state.Load<List<Schedules.Schedule>>("Schedules.Schedule", new List<Schedules.Schedule>()).ToList());
        }

        public Task<IEnumerable<Events.Topic>> GetEventDescriptionsAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<Events.Topic>>(state.Load<List<Events.Topic>>("Events.Topic", new List<Events.Topic>()).ToList());
        }

        public Task<IEnumerable<string>> GetActionTemplateIdsAsync(VapixDevice device, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            return Task.FromResult<IEnumerable<string>>(state.Load<List<string>>("string", new List<string>()).ToList());
        }

        public Task ChangeVirtualInputStateAsync(VapixDevice device, uint virtualPort, bool active, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            state.Record($"ChangeVirtualInputStateAsync({virtualPort}, {active})");
            return Task.CompletedTask;
        }
    }
}
