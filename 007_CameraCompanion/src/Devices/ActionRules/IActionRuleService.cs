using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using Common;
using Telvonex.Vapix.ActionRules;

namespace CameraCompanion.Devices.ActionRules
{
    internal interface IActionRuleService
    {
        Task<IImmutableList<ActionRule>> ListAllRecordingActionRulesOnDeviceAsync(Device onDevice, SerialNumber forSerialNumber, CancellationToken ct);

        Task UpdateActionRulesAsync(Device onDevice, IImmutableList<ActionRule> actionRules, CancellationToken ct = default);

        Task<bool> HasOptimizedActionRuleAsync(Device onDevice, Camera camera, CancellationToken ct);

        Task AddOrUpdateOptimizedActionRuleAsync(Device onDevice, Camera camera, bool isMultiStreamingEnabled, IImmutableList<ActionRule> actionRules, CancellationToken ct);

        Task UpdateOptimizedActionRulesIfPresentAsync(Device onDevice, Camera camera, CancellationToken ct = default, string newStorageId = null);

        Task<IImmutableList<string>> GetActionRuleTemplateIdsAsync(Device device, CancellationToken ct);

        Task RemoveAllAccActionRulesOnDeviceAsync(Device device, SerialNumber forDevice, CancellationToken ct);

        Task RemoveAllRecordActionRulesOnDeviceAsync(Device device, CancellationToken ct);
    }
}
