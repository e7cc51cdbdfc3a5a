/*
 * Caches each recorder's list of action rules by serial number on top of the shared recorder cache
 * base. GetAsync hands the serial to the base's GetCachedValueAsync, and the base relies on the
 * two overrides here: one fetches the rules for a resolved device and the other supplies a
 * fallback. Unlike the other recorder caches in this folder, which declare only administrators,
 * this one declares administrators, operators and viewers as valid access levels.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Common.Service.Cache;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.OfflineMode;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.Wrappers.Vapix.ActionRules;
using Telvonex.Vapix.ActionRules;
using Common;
 
namespace CameraCompanion.Configuration.Caching.Nvr.Private
{
    [SingleInstance]
	internal class NvrActionRuleCache : NvrCacheBase<IReadOnlyCollection<ActionRule>>, INvrActionRuleCache
    {
        protected override UserAccessLevel[] ValidUserAccessLevels { get; } =
        {
            UserAccessLevel.Administrator,
            UserAccessLevel.Operator,
            UserAccessLevel.Viewer
        };

        private readonly IActionRuleClientWrapper actionRuleClientWrapper;
        private readonly IOfflineState offlineState;

        public NvrActionRuleCache(IActionRuleClientWrapper actionRuleClientWrapper,
            INvrService nvrService,
            IDeviceSerialLocker deviceSerialLocker,
            ISimpleTaskCache<SerialNumber> taskCache,
            ICurrentUserAccessLevelService currentUserAccessLevelService,
            IOfflineState offlineState) :
            base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
        {
            this.actionRuleClientWrapper = actionRuleClientWrapper;
            this.offlineState = offlineState;
        }

        public Task<IReadOnlyCollection<ActionRule>> GetAsync(SerialNumber serial)
        {
            return GetCachedValueAsync(serial);
        }

        protected override IReadOnlyCollection<ActionRule> GetDefaultValue(SerialNumber serial)
        {
            // A new list is built on each call, so no two callers ever receive the same fallback
            // instance.
            return new List<ActionRule>();
        }

        protected override async Task<IReadOnlyCollection<ActionRule>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
        {
            // Offline mode is checked on every retrieval, so no rule request is sent while
            // offline. The empty fallback is returned instead of rules read from the device.
            if (offlineState.IsOfflineMode)
            {
                return GetDefaultValue(device.SerialNumber);
            }
            // The rules are awaited here rather than returned as a task, because the offline
            // branch above returns a plain value from the same async method.
            return await actionRuleClientWrapper.ListActionRulesAsync(device, ct);
        }
	}
}
