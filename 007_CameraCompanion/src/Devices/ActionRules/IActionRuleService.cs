namespace CameraCompanion.Devices.ActionRules
{
    /// <summary>
    /// Lists, replaces, enables, disables and removes the rule-based recording setup on a device, and
    /// keeps the extra low-quality ("optimized") recording rule of a camera in line with its motion and
    /// continuous rules.
    /// </summary>
    using System;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.ActionRules;
    using Telvonex.Vapix.ActionRules.Actions.V2;
    using Cameras;
    using global::Common;
    using JetBrains.Annotations;
    using Media.StreamProfiles;
    using Recordings;
    using Recordings.ActionRules;
    using Recordings.ActionRules.Private;
    using Recordings.ActionRules.RecordingGroups;
    using Wrappers.Vapix.ActionRules;

    internal interface IActionRuleService
    {
        Task<IImmutableList<ActionRule>> ListAllRecordingActionRulesOnDeviceAsync( [NotNull] Device onDevice, SerialNumber forSerialNumber, CancellationToken ct);

        Task UpdateActionRulesAsync(Device onDevice, IImmutableList<ActionRule> actionRules, CancellationToken ct);

        Task<bool> HasOptimizedActionRuleAsync([NotNull] Device onDevice, [NotNull] Camera camera, CancellationToken ct);

        Task AddOrUpdateOptimizedActionRuleAsync([NotNull] Device onDevice, [NotNull] Camera camera, bool isMultiStreamingEnabled, [NotNull] IImmutableList<ActionRule> actionRules, CancellationToken ct);

        Task UpdateOptimizedActionRulesIfPresentAsync(Device onDevice, Camera camera, CancellationToken ct, string newStorageId = null);

        Task<IImmutableList<string>> GetActionRuleTemplateIdsAsync(Device device, CancellationToken ct);

        Task RemoveAllAccActionRulesOnDeviceAsync(Device device, SerialNumber forDevice, CancellationToken ct);

        Task RemoveAllRecordActionRulesOnDeviceAsync([NotNull] Device device, CancellationToken ct);
    }
}
