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
        public ActionRule(string name, bool isEnabled, Actions.Action action, IEnumerable<EventDescription> conditionDescriptions, IEnumerable<string> scheduleIds = null, EventDescription startEventDescription = null, string id = null)
        {
            this.Name = name;
            this.IsEnabled = isEnabled;
            this.Action = action;
            this.ConditionDescriptions = (conditionDescriptions ?? Enumerable.Empty<EventDescription>()).ToList();
            this.ScheduleIds = (scheduleIds ?? Enumerable.Empty<string>()).ToList();
            this.StartEventDescription = startEventDescription;
            this.Id = id;
        }

        public ActionRule(string name, bool enabled, Actions.Action action, IEnumerable<EventDescription> eventDescriptions)
            : this(name, enabled, action, eventDescriptions, null)
        {
        }

        public string Id { get; internal set; }

        public string Name { get; }

        public bool IsEnabled { get; }

        public Actions.Action Action { get; }

        public IReadOnlyList<EventDescription> ConditionDescriptions { get; }

        public IReadOnlyList<string> ScheduleIds { get; }

        public EventDescription StartEventDescription { get; }

        public ActionRule With(string name = null, bool? isEnabled = null, Actions.Action action = null)
        {
            return new ActionRule(name ?? this.Name, isEnabled ?? this.IsEnabled, action ?? this.Action, this.ConditionDescriptions, this.ScheduleIds, this.StartEventDescription, this.Id);
        }
    }

    public class EventDescription
    {
        public EventDescription(string topicFilter, string messageFilter)
        {
            this.TopicFilter = topicFilter;
            this.MessageFilter = messageFilter;
        }

        public string TopicFilter { get; }

        public string MessageFilter { get; }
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
