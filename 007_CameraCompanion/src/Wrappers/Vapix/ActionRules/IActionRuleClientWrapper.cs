/*
 * Wraps a device's action rule API: adding, removing and listing action rules and schedules,
 * reading event topic descriptions and action template ids, and switching a virtual input port on
 * or off.
 */
namespace CameraCompanion.Wrappers.Vapix.ActionRules
{
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Events;
    using Telvonex.Vapix.ActionRules.Schedules;
    using CameraCompanion.Devices;
    using System.Collections.Immutable;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IActionRuleClientWrapper
    {
        Task AddActionRuleAsync(Device device, ActionRule actionRule, CancellationToken ct);
        Task RemoveActionRuleAsync(Device device, ActionRule actionRule, CancellationToken ct);
        Task<IImmutableList<ActionRule>> ListActionRulesAsync(Device device, CancellationToken ct);
        /// <summary>
        /// AddScheduleAsync returns a string id and RemoveScheduleAsync takes that kind of id,
        /// whereas action rules are removed by passing the ActionRule object itself.
        /// </summary>
        Task<string> AddScheduleAsync(Device device, Schedule schedule, CancellationToken ct);
        Task RemoveScheduleAsync(Device device, string scheduleId, CancellationToken ct);
        Task<IImmutableList<Schedule>> ListSchedulesAsync(Device device, CancellationToken ct);
        Task<IImmutableList<Topic>> GetEventDescriptionsAsync(Device device, CancellationToken ct);
        Task<IImmutableList<string>> GetActionTemplateIdsAsync(Device device, CancellationToken ct);
        Task ChangeVirtualInputStateAsync(Device device, uint virtualPort, bool state, CancellationToken ct);
    }
}
