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
            var rules = DeviceHost.Authorized(device).Items<ActionRule>("ActionRules");
            lock (rules)
            {
                if (rules.Any(r => r.Name == actionRule.Name))
                {
                    throw new VapixException($"An action rule named {actionRule.Name} exists on {device}.");
                }

                actionRule.Id = actionRule.Id ?? (rules.Count == 0 ? 1 : rules.Max(r => int.Parse(r.Id)) + 1).ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                rules.Add(actionRule);
            }

            return Task.CompletedTask;
        }

        public Task RemoveActionRuleAsync(VapixDevice device, ActionRule actionRule, CancellationToken ct)
        {
            var rules = DeviceHost.Authorized(device).Items<ActionRule>("ActionRules");
            lock (rules)
            {
                rules.RemoveAll(r => r.Name == actionRule.Name);
            }

            return Task.CompletedTask;
        }

        public Task<IEnumerable<ActionRule>> ListActionRulesAsync(VapixDevice device, CancellationToken ct)
        {
            var rules = DeviceHost.Authorized(device).Items<ActionRule>("ActionRules");
            lock (rules)
            {
                return Task.FromResult<IEnumerable<ActionRule>>(rules.ToList());
            }
        }

        public Task<string> AddScheduleAsync(VapixDevice device, Schedules.Schedule schedule, CancellationToken ct)
        {
            var schedules = DeviceHost.Authorized(device).Items<Schedules.Schedule>("Schedules");
            lock (schedules)
            {
                schedule.Id = string.IsNullOrEmpty(schedule.Id) ? "Schedule" + (schedules.Count + 1) : schedule.Id;
                schedules.RemoveAll(s => s.Id == schedule.Id);
                schedules.Add(schedule);
                return Task.FromResult(schedule.Id);
            }
        }

        public Task RemoveScheduleAsync(VapixDevice device, string scheduleId, CancellationToken ct)
        {
            var schedules = DeviceHost.Authorized(device).Items<Schedules.Schedule>("Schedules");
            lock (schedules)
            {
                schedules.RemoveAll(s => s.Id == scheduleId);
            }

            return Task.CompletedTask;
        }

        public Task<IEnumerable<Schedules.Schedule>> ListSchedulesAsync(VapixDevice device, CancellationToken ct)
        {
            var schedules = DeviceHost.Authorized(device).Items<Schedules.Schedule>("Schedules");
            lock (schedules)
            {
                return Task.FromResult<IEnumerable<Schedules.Schedule>>(schedules.ToList());
            }
        }

        /// <summary>The event topics the device offers; a test or host fills them with Items&lt;Topic&gt;("EventTopics").</summary>
        public Task<IEnumerable<Events.Topic>> GetEventDescriptionsAsync(VapixDevice device, CancellationToken ct)
        {
            var topics = DeviceHost.Authorized(device).Items<Events.Topic>("EventTopics");
            lock (topics)
            {
                return Task.FromResult<IEnumerable<Events.Topic>>(topics.ToList());
            }
        }

        /// <summary>The action templates the device offers, kept under Items&lt;string&gt;("ActionTemplates").</summary>
        public Task<IEnumerable<string>> GetActionTemplateIdsAsync(VapixDevice device, CancellationToken ct)
        {
            var templates = DeviceHost.Authorized(device).Items<string>("ActionTemplates");
            lock (templates)
            {
                return Task.FromResult<IEnumerable<string>>(templates.ToList());
            }
        }

        public Task ChangeVirtualInputStateAsync(VapixDevice device, uint virtualPort, bool active, CancellationToken ct)
        {
            var state = DeviceHost.Authorized(device);
            lock (state)
            {
                state.Parameters[$"Input.Virtual{virtualPort}.Active"] = active ? "yes" : "no";
            }

            return Task.CompletedTask;
        }
    }
}
