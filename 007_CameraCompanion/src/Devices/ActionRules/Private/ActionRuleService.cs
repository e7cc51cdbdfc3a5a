/*
 * Manages recording action rules on a device through the action rule client wrapper: it lists and
 * filters them, disables, removes and rewrites them, and keeps a per-camera optimized rule that
 * records with the camera's default low stream profile. Every change is made by removing rules and
 * then adding their replacements, so updates, disabling and storage changes all become
 * remove-then-add pairs. The optimized rule is cloned from the camera's enabled continuous or
 * motion rules. It is enabled when multistreaming is on, no existing rule already records in low
 * quality, and the camera's high profile resolution allows it; otherwise a disabled copy is kept.
 * The filterer decides which rules belong to which camera and recording mode, and the parser reads
 * each rule's stream profile name.
 */
namespace CameraCompanion.Devices.ActionRules.Private
{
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

  /// <summary>
  /// Holds no state beyond its injected collaborators. Every public method lists the device's rules
  /// afresh through the wrapper, so decisions use the rules on the device at call time, except
  /// where the caller supplies the list.
  /// </summary>
  class ActionRuleService : IActionRuleService
  {
    /// <summary>
    /// The only path to the device: listing, adding and removing rules, and reading template IDs
    /// all go through this wrapper.
    /// </summary>
    readonly IActionRuleClientWrapper actionRuleClientWrapper;
    readonly IDefaultStreamProfileService defaultStreamProfileService;
    readonly IStreamProfileService streamProfileService;
    readonly IActionRuleParser actionRuleParser;
    readonly IRecordActionRuleNameBuilder recordActionRuleNameBuilder;
    readonly IActionRuleFilterer actionRuleFilterer;
    readonly IRecordActionRuleBuilder recordActionRuleBuilder;

    public ActionRuleService([NotNull] IActionRuleClientWrapper actionRuleClientWrapper, [NotNull] IDefaultStreamProfileService defaultStreamProfileService,
      [NotNull] IStreamProfileService streamProfileService, [NotNull] IActionRuleParser actionRuleParser, [NotNull] IRecordActionRuleNameBuilder recordActionRuleNameBuilder,
      [NotNull] IActionRuleFilterer actionRuleFilterer, [NotNull] IRecordActionRuleBuilder recordActionRuleBuilder)
    {
      this.actionRuleClientWrapper = actionRuleClientWrapper;
      this.defaultStreamProfileService = defaultStreamProfileService;
      this.streamProfileService = streamProfileService;
      this.actionRuleParser = actionRuleParser;
      this.recordActionRuleNameBuilder = recordActionRuleNameBuilder;
      this.actionRuleFilterer = actionRuleFilterer;
      this.recordActionRuleBuilder = recordActionRuleBuilder;
    }

    /// <summary>
    /// Fetches every rule on the device and keeps the ones the filterer counts as recording rules
    /// for the given serial number. The serial number, not the device, decides whose rules are
    /// returned.
    /// </summary>
    public async Task<IImmutableList<ActionRule>> ListAllRecordingActionRulesOnDeviceAsync(
      [NotNull] Device onDevice, SerialNumber forSerialNumber, CancellationToken ct)
    {
      Parameter.RequiresNotNull(onDevice, nameof(onDevice));

      var actionRules = await this.actionRuleClientWrapper.ListActionRulesAsync(onDevice, ct).ConfigureAwait(false);

      return this.actionRuleFilterer.FilterOnRecordingActionRules(actionRules, forSerialNumber);
    }

    
    /// <summary>
    /// Replaces rules by name. The stored rules whose names match the incoming ones are removed
    /// first, then all incoming rules are added, and incoming rules with no stored namesake are
    /// simply added. Removing first means a stored rule and its replacement never share a name on
    /// the device. An empty list makes no device call at all.
    /// </summary>
    public async Task UpdateActionRulesAsync(Device onDevice, IImmutableList<ActionRule> actionRules, CancellationToken ct)
    {
      Parameter.RequiresNotNull(onDevice, nameof(onDevice));
      Parameter.RequiresNotNull(actionRules, nameof(actionRules));
      Parameter.Requires(actionRules.All(ar => ar != null));

      if (!actionRules.IsEmpty())
      {
        Log.Info("Updates action rules on device {0}", onDevice);

        var actionRuleNames = actionRules.Select(rule => rule.Name).ToImmutableArray();
        var storedActions = await this.GetActionRulesByNameAsync(onDevice, actionRuleNames, ct);

        await this.RemoveActionRulesAsync(onDevice, storedActions, ct);
        await this.AddActionRulesAsync(onDevice, actionRules, ct);
      }
    }
    
    /// <summary>
    /// Looks up the named rules on the device and rewrites them with isEnabled false. Rules that
    /// are already disabled are rewritten as well, and names not found are ignored. Returns false
    /// only when none of the names matched.
    /// </summary>
    public async Task<bool> DisableActionRulesAsync(Device device, IImmutableList<string> actionRuleNames, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device, nameof(device));
      Parameter.RequiresNotNull(actionRuleNames, nameof(actionRuleNames));

      var actionRules = await this.GetActionRulesByNameAsync(device, actionRuleNames, ct);

      return await this.SetActionRulesEnabledStateAsync(device, actionRules, false, ct);
    }

    /// <summary>
    /// True when a rule with this camera's optimized rule name exists on the device, whether it is
    /// enabled or not.
    /// </summary>
    public async Task<bool> HasOptimizedActionRuleAsync([NotNull] Device onDevice, [NotNull] Camera camera, CancellationToken ct)
    {
      Parameter.RequiresNotNull(camera, nameof(camera));
      Parameter.RequiresNotNull(onDevice, nameof(onDevice));

      return (await RetrieveOptimizedActionRulesAsync(onDevice, camera, ct)).Any();
    }

    /// <summary>
    /// With multistreaming on, the optimized rule is rebuilt from the supplied rules. With it off,
    /// the optimized rules for this camera's serial number and video source are removed. Only the
    /// supplied list is searched for them, not a fresh device listing.
    /// </summary>
    public async Task AddOrUpdateOptimizedActionRuleAsync([NotNull] Device onDevice, [NotNull] Camera camera, bool isMultiStreamingEnabled,
      [NotNull] IImmutableList<ActionRule> actionRules, CancellationToken ct)
    {
      Parameter.RequiresNotNull(camera, nameof(camera));
      Parameter.RequiresNotNull(onDevice, nameof(onDevice));

      if (isMultiStreamingEnabled)
      {
        await UpdateOptimizedActionRulesAsync(onDevice, camera, actionRules, ct);
      }
      else
      {
        var oldOptimizedActionRules = actionRuleFilterer.FilterOnOptimizedActionRules(actionRules, camera.SerialNumber, camera.VideoSourceIndex);

        await RemoveActionRulesAsync(onDevice, oldOptimizedActionRules, ct);
      }
    }

    /// <summary>
    /// Reads the camera's recording rules from the device and returns early unless an optimized
    /// rule for the camera's serial number is among them. Otherwise it rebuilds that rule.
    /// newStorageId only takes effect on the path that keeps a disabled optimized rule.
    /// </summary>
    public async Task UpdateOptimizedActionRulesIfPresentAsync(Device onDevice, Camera camera, CancellationToken ct, string newStorageId = null)
    {
      Parameter.RequiresNotNull(camera, nameof(camera));
      Parameter.RequiresNotNull(onDevice, nameof(onDevice));

      var storedRules = await ListAllRecordingActionRulesOnCameraAsync(onDevice, camera, ct);

      // This filter matches on serial number only. The listing it checks was already narrowed to
      // the device's serial number and video source.
      if (actionRuleFilterer.FilterOnOptimizedActionRules(storedRules, camera.SerialNumber).IsEmpty())
      {
        return;
      }

      await UpdateOptimizedActionRulesAsync(onDevice, camera, storedRules, ct, newStorageId);
    }

    /// <summary>
    /// Passes straight through to the wrapper; the returned IDs are not filtered or changed.
    /// </summary>
    public async Task<IImmutableList<string>> GetActionRuleTemplateIdsAsync(Device device, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device, nameof(device));

      Log.Info("Getting action template IDs.");

      var actionTemplateIds = await this.actionRuleClientWrapper.GetActionTemplateIdsAsync(device, ct);

      return actionTemplateIds;
    }

    /// <summary>
    /// Removes the rules the filterer classifies as ACC rules for the given serial number, one at a
    /// time, from a fresh listing.
    /// </summary>
    public async Task RemoveAllAccActionRulesOnDeviceAsync(Device device, SerialNumber forDevice, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device, nameof(device));

      Log.Info($"Removing all ACC action rules stored on {device} for {forDevice}.");

      var actionRules = await this.actionRuleClientWrapper.ListActionRulesAsync(device, ct);

      var actionRulesToRemove = this.actionRuleFilterer.FilterOnAccActionRules(actionRules, forDevice);

      await RemoveActionRulesAsync(device, actionRulesToRemove, ct);
    }

    /// <summary>
    /// Unlike the method above, this one does not filter by camera: every rule that
    /// IsRecordActionRule accepts is removed from the device.
    /// </summary>
    public async Task RemoveAllRecordActionRulesOnDeviceAsync([NotNull] Device device, CancellationToken ct)
    {
      Parameter.RequiresNotNull(device, nameof(device));

      Log.Info($"Removing all ACC action rules on {device}.");

      var actionRules = await this.actionRuleClientWrapper.ListActionRulesAsync(device, ct);

      var actionRulesToRemove = actionRules
        .Where(this.actionRuleFilterer.IsRecordActionRule)
        .ToImmutableArray();

      await RemoveActionRulesAsync(device, actionRulesToRemove, ct);
    }

    /// <summary>
    /// The core of the optimized rule logic. If a low optimized rule is needed, the camera's
    /// existing optimized rules are replaced with clones of its enabled continuous or motion rules.
    /// If not, a disabled optimized rule is kept or created. Afterwards, when recording-group
    /// actions are in use and a continuous rule already records on a profile whose name starts with
    /// the low prefix (compared case-insensitively), the continuous rules are removed and re-added
    /// unchanged.
    /// </summary>
    async Task UpdateOptimizedActionRulesAsync(Device onDevice, Camera camera, IImmutableList<ActionRule> actionRules, CancellationToken ct, string newStorageId = null)
    {
      var optimizedActionRules = actionRuleFilterer.FilterOnOptimizedActionRules(actionRules, camera.SerialNumber, camera.VideoSourceIndex);
      // Except drops the optimized rules using ActionRule equality. Of the remaining rules, only
      // enabled ones whose names exactly match this camera's continuous or motion rule names are
      // kept as sources for cloning.
      var actionRulesToUpdateToLowOptimizedRules =
        actionRules.Except(optimizedActionRules).Where(rule => IsMotionOrContinuousEnabled(camera, rule)).ToImmutableArray();

      if (await IsLowOptimizeRuleNeededAsync(onDevice, camera, actionRules, ct))
      {

        await EnableOptimizedActionRulesAsync(
          onDevice,
          camera,
          actionRulesToUpdateToLowOptimizedRules,
          optimizedActionRules,
          ct);
      }
      else
      {
        await CreateDisabledOptimizedActionRulesAsync(onDevice, camera, actionRules, newStorageId, ct);
      }

      var recordWithRecordingGroupActions = GetRecordWithRecordingGroupActions(actionRules);
      var continuousRules = actionRuleFilterer.FilterOnContinuousActionRules(actionRules, camera.SerialNumber, camera.VideoSourceIndex);
      if (recordWithRecordingGroupActions.Any() && (continuousRules.Any(rule => this.actionRuleParser.ParseActionRuleStreamProfileName(rule)?.StartsWith(defaultStreamProfileService.DefaultLowProfileNamePrefix, StringComparison.OrdinalIgnoreCase) == true)))
      {
        Log.Info($"{onDevice}: Optimized rule updated when recording using recording groups for {camera}, recreating continuous rules.");
        await UpdateActionRulesAsync(onDevice, continuousRules, ct);
      }
    }

    /// <summary>
    /// Narrows the device's rules to recording rules for the camera's device serial number and
    /// video source index.
    /// </summary>
    async Task<IImmutableList<ActionRule>> ListAllRecordingActionRulesOnCameraAsync(Device onDevice, Camera camera, CancellationToken ct)
    {
      var actionRules = await this.actionRuleClientWrapper.ListActionRulesAsync(onDevice, ct);

      return this.actionRuleFilterer.FilterOnRecordingActionRules(actionRules, camera.Device.SerialNumber, camera.VideoSourceIndex);
    }

    /// <summary>
    /// Only enabled rules count. With no enabled motion or continuous rules the answer is false. If
    /// any of those rules use recording-group actions, the recording group IDs decide; otherwise
    /// the stream profile names decide. Passing that check still requires a high enough resolution.
    /// Example: an enabled continuous rule on a profile containing the low prefix already records
    /// in low quality, so this returns false.
    /// </summary>
    async Task<bool> IsLowOptimizeRuleNeededAsync(Device onDevice, Camera camera, IImmutableList<ActionRule> actionRules, CancellationToken ct)
    {
      var enabledActionRules = actionRules.Where(r => r.IsEnabled).ToImmutableArray();
      var currentMotionActionRules = this.actionRuleFilterer.FilterOnMotionActionRules(enabledActionRules, camera.SerialNumber, camera.VideoSourceIndex);
      var currentContinuousActionRules = this.actionRuleFilterer.FilterOnContinuousActionRules(enabledActionRules, camera.SerialNumber, camera.VideoSourceIndex);
      if (currentMotionActionRules.IsEmpty() && currentContinuousActionRules.IsEmpty())
      {
        return false;
      }

      // AddRange returns a new list; the motion rule list itself is left unchanged.
      var recordWithRecordingGroupActions = GetRecordWithRecordingGroupActions(currentMotionActionRules.AddRange(currentContinuousActionRules));

      if (recordWithRecordingGroupActions.Any())
      {
        if (!OptimizedRuleNeededForRecordingGroups(recordWithRecordingGroupActions))
        {
          return false;
        }
      }
      else if (!OptimizedRuleNeededForStreamProfiles(currentContinuousActionRules, currentMotionActionRules))
      {
        return false;
      }

      return await HasHighEnoughResolutionForMultiStreamAsync(onDevice, camera, ct);
    }

    /// <summary>
    /// Continuous rules take precedence. If any continuous rule records on a low profile, no
    /// optimized rule is needed. Motion rules are checked only when there are no continuous rules.
    /// Example: continuous on high and motion on low returns true, because the continuous rule
    /// decides.
    /// </summary>
    bool OptimizedRuleNeededForStreamProfiles(IImmutableList<ActionRule> continuousRules, IImmutableList<ActionRule> motionRules)
    {
      if (HasLowRuleInStreamProfile(continuousRules))
      {
        return false;
      }

      if (!continuousRules.Any() && HasLowRuleInStreamProfile(motionRules))
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Group IDs that fail to parse are skipped. A continuous low group means false. When no parsed
    /// group is continuous, a motion low group also means false. Every other case returns true,
    /// including the case where no ID parses at all, because All on an empty list is true and the
    /// motion check then finds nothing.
    /// </summary>
    static bool OptimizedRuleNeededForRecordingGroups(ImmutableArray<RecordWithRecordingGroup> recordWithRecordingGroupActions)
    {
      var recordingGroupIds = new List<RecordingGroupId>();
      foreach (var recordWithRecordingGroup in recordWithRecordingGroupActions)
      {
        if (RecordingGroupId.TryParse(recordWithRecordingGroup.RecordingGroupId, out var recordingGroupId))
        {
          recordingGroupIds.Add(recordingGroupId);
        }
      }

      if (recordingGroupIds.Any(r => r.RecordingMode == RecordingMode.Continuous && r.Quality == StreamProfileQuality.Low))
      {
        return false;
      }

      if (recordingGroupIds.All(r => r.RecordingMode != RecordingMode.Continuous))
      {
        if (recordingGroupIds.Any(r => r.RecordingMode == RecordingMode.Motion && r.Quality == StreamProfileQuality.Low))
        {
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// A rule counts as low when its profile name contains the low prefix anywhere in the name.
    /// Rules whose profile name parses to null never count.
    /// </summary>
    bool HasLowRuleInStreamProfile(IImmutableList<ActionRule> actionRules)
    {
      return actionRules
        .Any(rule => this.actionRuleParser.ParseActionRuleStreamProfileName(rule)?.Contains(this.defaultStreamProfileService.DefaultLowProfileNamePrefix) == true);
    }

    /// <summary>
    /// Gives every clone this camera's low profile name and optimized rule name. The existing
    /// optimized rules are removed before the clones are added, so the old and new optimized rules
    /// never sit side by side.
    /// </summary>
    async Task EnableOptimizedActionRulesAsync(
      Device onDevice,
      Camera camera,
      IImmutableList<ActionRule> enabledRules,
      IImmutableList<ActionRule> existingOptimizedRules,
      CancellationToken ct)
    {
      var optimizedActionRuleName = this.recordActionRuleNameBuilder.GetOptimizedActionRuleName(camera);
      var lowStreamProfileName = this.defaultStreamProfileService.GetDefaultLowProfileName(camera.Device.SerialNumber, camera.VideoSourceIndex);

      var clonedRules = GetClonedOptimizedRules(camera, enabledRules, lowStreamProfileName, optimizedActionRuleName);

      await RemoveActionRulesAsync(onDevice, existingOptimizedRules, ct);
      await AddActionRulesAsync(onDevice, clonedRules, ct);
    }

    /// <summary>
    /// If the list holds a rule with exactly the optimized name, that rule is handed to
    /// ReplaceExistingOptimizedActionRuleAsync and nothing new is created. Otherwise the first
    /// recording rule for the camera's serial number is cloned onto the low profile with isEnabled
    /// false.
    /// </summary>
    async Task CreateDisabledOptimizedActionRulesAsync(
      Device onDevice,
      Camera camera,
      IImmutableList<ActionRule> actionRules,
      [CanBeNull] string newStorageId,
      CancellationToken ct)
    {
      var optimizedActionRuleName = this.recordActionRuleNameBuilder.GetOptimizedActionRuleName(camera);
      var optimizedRule = actionRules.ToImmutableArray()
        .Where(rule => rule.Name.Equals(optimizedActionRuleName, StringComparison.Ordinal))
        .ToImmutableArray();

      if (optimizedRule.Any())
      {
        await ReplaceExistingOptimizedActionRuleAsync(
          onDevice,
          newStorageId,
          optimizedRule,
          ct);

        return;
      }

      // When no recording rule matches, FirstOrDefault passes null on to the builder.
      var continuousActionRule = this.actionRuleFilterer.FilterOnRecordingActionRules(actionRules, camera.SerialNumber).FirstOrDefault();
      var lowStreamProfileName = this.defaultStreamProfileService.GetDefaultLowProfileName(camera.SerialNumber, camera.VideoSourceIndex);
      var actionRuleWithLowStreamProfile = recordActionRuleBuilder.UpdateActionRuleWithStreamProfile(
        camera,
        continuousActionRule,
        lowStreamProfileName,
        optimizedActionRuleName,
        "ACC_OptimizedAction",
        false);

      // If the builder returns null, a warning is logged and nothing is added to the device.
      if (actionRuleWithLowStreamProfile is null)
      {
        Log.Warn($"Cannot clone action rule");
        return;
      }

      await AddActionRulesAsync(onDevice, ImmutableArray<ActionRule>.Empty.Add(actionRuleWithLowStreamProfile), ct);
    }

    /// <summary>
    /// Without a new storage ID, only the rules that are currently enabled get disabled, through a
    /// remove and re-add; disabled rules are left alone. With a storage ID, each rule is rewritten
    /// if possible and null results are dropped. Only the rules that got a replacement are removed,
    /// matched by name, before the replacements are added, so rules whose update failed stay as
    /// they were.
    /// </summary>
    async Task ReplaceExistingOptimizedActionRuleAsync(Device device, string newStorageId, IImmutableList<ActionRule> existingLowRules, CancellationToken ct)
    {
      if (newStorageId == null)
      {
        var enabledRules = existingLowRules.Where(rule => rule.IsEnabled).ToImmutableArray();
        await SetActionRulesEnabledStateAsync(
          device,
          enabledRules,
          false,
          ct);
      }
      else
      {
        var updatedRules = RecordActionRuleBuilder.TryUpdateActionRulesWithStorage(existingLowRules, newStorageId);
        var rulesToAdd = updatedRules.Where(rule => rule != null).ToImmutableArray();
        var newOptimizedActionRuleNames = rulesToAdd.Select(newRule => newRule.Name).ToImmutableArray();
        var actionRulesToDelete = existingLowRules.Where(lowRule => newOptimizedActionRuleNames.Contains(lowRule.Name)).ToImmutableArray();
        await RemoveActionRulesAsync(device, actionRulesToDelete, ct);
        await AddActionRulesAsync(device, rulesToAdd, ct);
      }
    }

    /// <summary>
    /// Continuous rules win over motion rules, matching the precedence in
    /// IsLowOptimizeRuleNeededAsync; motion rules are cloned only when no continuous rule is
    /// present. Each clone keeps its source rule's enabled state and is tagged
    /// "ACC_OptimizedAction".
    /// </summary>
    IImmutableList<ActionRule> GetClonedOptimizedRules(Camera camera, IImmutableList<ActionRule> enabledRules, string lowStreamProfileName, string optimizedActionRuleName)
    {
      var motionActionRules = this.actionRuleFilterer.FilterOnMotionActionRules(enabledRules, camera.SerialNumber, camera.VideoSourceIndex);
      var continuousActionRules = this.actionRuleFilterer.FilterOnContinuousActionRules(enabledRules, camera.SerialNumber, camera.VideoSourceIndex);

      IImmutableList<ActionRule> newActionRules;
      if (continuousActionRules.Any())
      {
        newActionRules = continuousActionRules.Select(
          rule => recordActionRuleBuilder.UpdateActionRuleWithStreamProfile(camera, rule, lowStreamProfileName, optimizedActionRuleName, "ACC_OptimizedAction", rule.IsEnabled)).ToImmutableArray();
      }
      else
      {
        newActionRules = motionActionRules.Select(
          rule => recordActionRuleBuilder.UpdateActionRuleWithStreamProfile(camera, rule, lowStreamProfileName, optimizedActionRuleName, "ACC_OptimizedAction", rule.IsEnabled)).ToImmutableArray();
      }

      return newActionRules;
    }

    /// <summary>
    /// Returns false for an empty list without contacting the device. Otherwise it builds copies
    /// with the new enabled state, removes the original rule objects, adds the copies and returns
    /// true.
    /// </summary>
    async Task<bool> SetActionRulesEnabledStateAsync(
      Device device, IImmutableList<ActionRule> actionRules, bool enabled, CancellationToken ct)
    {
      if (actionRules.IsEmpty())
      {
        return false;
      }

      var changedActionRules = actionRules.Select(actionRule => actionRule.With(isEnabled: enabled)).ToImmutableArray();

      await this.RemoveActionRulesAsync(device, actionRules, ct);
      await this.AddActionRulesAsync(device, changedActionRules, ct);

      return true;
    }

    /// <summary>
    /// Rules are removed one at a time and in order. An exception from the wrapper stops the loop,
    /// so earlier rules stay removed and later ones stay on the device.
    /// </summary>
    async Task RemoveActionRulesAsync(Device device, IImmutableList<ActionRule> actionRules, CancellationToken ct)
    {
      Log.Debug($"Removing {actionRules.Count} action rules on {device}");

      foreach (var actionRule in actionRules)
      {
        Log.Info($"Removing action rule {actionRule.Name} on {device}");

        await this.actionRuleClientWrapper.RemoveActionRuleAsync(device, actionRule, ct).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Rules are added sequentially, like removal. If adding fails partway, the rules the caller
    /// removed just before are not restored.
    /// </summary>
    async Task AddActionRulesAsync(Device device, IImmutableList<ActionRule> actionRules, CancellationToken ct)
    {
      Log.Debug($"Adding {actionRules.Count} action rules on {device}.");

      foreach (var actionRule in actionRules)
      {
        Log.Info($"Adding action rule {actionRule.Name} enabled={actionRule.IsEnabled} on {device}.");

        await this.actionRuleClientWrapper.AddActionRuleAsync(device, actionRule, ct).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Always lists the device afresh and matches names exactly. Requested names that are absent
    /// produce nothing, and a repeated name in the request does not duplicate results.
    /// </summary>
    async Task<IImmutableList<ActionRule>> GetActionRulesByNameAsync(Device device, IImmutableList<string> actionRuleNames, CancellationToken ct)
    {
      var allActionRules = await this.actionRuleClientWrapper.ListActionRulesAsync(device, ct).ConfigureAwait(false);

      return allActionRules.Where(rule => actionRuleNames.Contains(rule.Name)).ToImmutableArray();
    }

    /// <summary>
    /// Looks the rule up by the camera's optimized rule name alone, so a disabled optimized rule is
    /// returned as well.
    /// </summary>
    async Task<IReadOnlyList<ActionRule>> RetrieveOptimizedActionRulesAsync(Device onDevice, Camera camera, CancellationToken ct)
    {
      var optimizedRuleNameOfCurrentCamera = this.recordActionRuleNameBuilder.GetOptimizedActionRuleName(camera);

      return await this.GetActionRulesByNameAsync(onDevice, ImmutableArray.Create(optimizedRuleNameOfCurrentCamera), ct);
    }

    /// <summary>
    /// True only for enabled rules whose names equal the camera's continuous or motion rule name
    /// exactly.
    /// </summary>
    bool IsMotionOrContinuousEnabled(Camera camera, ActionRule rule)
    {
      return rule.IsEnabled && (rule.Name == this.recordActionRuleNameBuilder.GetContinuousActionRuleName(camera) || rule.Name == this.recordActionRuleNameBuilder.GetMotionActionRuleName(camera));
    }

    /// <summary>
    /// The profile read here is the camera's default high profile, even though the variable is
    /// called lowStreamProfileName. A missing profile yields false, so no low optimized rule is
    /// enabled.
    /// </summary>
    async Task<bool> HasHighEnoughResolutionForMultiStreamAsync([NotNull] Device onDevice, [NotNull] Camera camera, CancellationToken ct)
    {
      var lowStreamProfileName = this.defaultStreamProfileService.GetDefaultHighProfileName(camera.SerialNumber, camera.VideoSourceIndex);
      var profile = await this.streamProfileService.TryGetStreamProfileAsync(onDevice, lowStreamProfileName, ct).ConfigureAwait(false);

      return profile?.VideoResolution.IsHighEnoughForMultiStream == true;
    }

    /// <summary>
    /// Keeps only RecordWithRecordingGroup actions; rules with any other action type contribute
    /// nothing.
    /// </summary>
    static ImmutableArray<RecordWithRecordingGroup> GetRecordWithRecordingGroupActions(IImmutableList<ActionRule> actionRules)
    {
      return actionRules.Select(rule => rule.Action as RecordWithRecordingGroup).Where(action => action != null).ToImmutableArray();
    }
  }
}
