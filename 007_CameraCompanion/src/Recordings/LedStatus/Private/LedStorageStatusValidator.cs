/*
 * Validates one camera's configuration by requiring an LED action rule for the storage currently
 * selected for it. ValidateAsync first looks up the selected storage and asks
 * IsStorageStatusSupportedAsync whether LED status applies. That method rules out no storage or
 * stream storage, and otherwise asks the LED status service using the camera's cached action
 * template IDs. If LED status does not apply, the result carries no error. Otherwise the camera's
 * cached action rules are narrowed to LED rules, and the result carries a ConfigurationError for
 * the camera unless one of those rules targets the selected disk.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix.ActionRules;
using CameraCompanion.Cameras;

using CameraCompanion.Cameras.ErrorStatus;
using CameraCompanion.Configuration.Validators;
using CameraCompanion.Configuration.Validators.Private;
using CameraCompanion.Devices.Storage;
using CameraCompanion.Recordings.ActionRules;

namespace CameraCompanion.Recordings.LedStatus.Private
{
    internal class LedStorageStatusValidator : IConfigurationValidatorPlugin
    {
        private readonly ISelectedStorageService selectedStorageService;
        private readonly IActionRuleCache actionRuleCache;
        private readonly IActionTemplateIdCache actionTemplateIdCache;
        private readonly IActionRuleFilterer actionRuleFilterer;
        private readonly ILedStorageStatusService ledStorageStatusService;

        public LedStorageStatusValidator(ISelectedStorageService selectedStorageService,
            IActionRuleCache actionRuleCache,
            IActionRuleFilterer actionRuleFilterer,
            ILedStorageStatusService ledStorageStatusService,
            IActionTemplateIdCache actionTemplateIdCache)
        {
            this.selectedStorageService = selectedStorageService;
            this.actionRuleCache = actionRuleCache;
            this.actionRuleFilterer = actionRuleFilterer;
            this.ledStorageStatusService = ledStorageStatusService;
            this.actionTemplateIdCache = actionTemplateIdCache;
        }

        public async Task<ValidationResult> ValidateAsync(Camera camera)
        {
            Parameter.RequiresNotNull(camera);

            IStorage selectedStorage = await selectedStorageService.GetSelectedStorageAsync(camera.Id);

            // An unsupported camera yields an error-free result at the same priority, so a missing
            // storage never reaches the VapixDiskId lookup below.
            if (!await IsStorageStatusSupportedAsync(camera, selectedStorage))
            {
                Log.Debug($"Camera {camera} does not support LED actions");
                return new ValidationResult(Priority.LedStorageStatus);
            }
            IImmutableList<ActionRule> actionRules = await actionRuleCache.GetActionRulesAsync(camera.SerialNumber);
            // A rule counts only if its name ends with the selected disk's VapixDiskId, compared
            // ordinally and so case-sensitively; LED rules for other disks do not satisfy the
            // check.
            bool ledActionRuleExists = actionRuleFilterer.FilterOnLedActionRules(actionRules, camera.SerialNumber).
                Any(ledActionRule => ledActionRule.Name.EndsWith(selectedStorage.VapixDiskId, StringComparison.Ordinal));
            return ledActionRuleExists
                ? new ValidationResult(Priority.LedStorageStatus)
                : new ValidationResult(Priority.LedStorageStatus, new ConfigurationError(camera));
        }

        private async Task<bool> IsStorageStatusSupportedAsync(Camera camera, IStorage selectedStorage)
        {
            // Returning false for a null storage keeps ValidateAsync from using it, and template
            // IDs are fetched only when a storage other than stream storage is selected.
            if (selectedStorage == null ||
                selectedStorage.StorageStatus == Configuration.ConfigurationTasks.StorageStatus.StreamStorage)
            {
                return false;
            }
            IImmutableList<string> templateIds = await actionTemplateIdCache.GetActionTemplateIdsAsync(camera.SerialNumber);
            return ledStorageStatusService.IsLedStatusSupported(camera.Device, templateIds);
        }
    }
}
