/*
 * Caches each recorder's recording groups, keyed by device serial number, on top of NvrCacheBase.
 * NvrCacheBase fills an entry through RetrieveValueToCacheAsync and uses GetDefaultValue as the
 * empty fallback. The per-camera lookup filters that one cached list by parsing each group Id as a
 * RecordingGroupId and keeping the groups that belong to the camera. The retention query builds on
 * that filtered list.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Configuration.Caching.Nvr.Private;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Api;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Sites.Access.User;
using Telvonex.Core.DependencyInjection;
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix.Recordings.RecordingGroups;
using CameraCompanion.Common.Service.Cache;
using Common;

namespace CameraCompanion.Recordings.ActionRules.RecordingGroups.Private
{
	/// <summary>
	/// Cache keeping a list of recording groups.
	/// </summary>
	[SingleInstance]
	internal sealed class RecordingGroupCache : NvrCacheBase<IImmutableList<RecordingGroup>>, IRecordingGroupCache
	{
		private const int HoursPerDay = 24;
		private const int DefaultRetentionTimeInDays = 30;
		/// <summary>
		/// Administrator is the only access level listed as valid for this cache.
		/// </summary>
		protected override UserAccessLevel[] ValidUserAccessLevels { get; } = new[] { UserAccessLevel.Administrator };

		private readonly IRecordingGroupClientWrapper recordingGroupClientWrapper;
		private readonly IApiService apiService;

		public RecordingGroupCache(INvrService nvrService, IDeviceSerialLocker deviceSerialLocker, ISimpleTaskCache<SerialNumber> taskCache, IRecordingGroupClientWrapper recordingGroupClientWrapper,
			IApiService apiService, ICurrentUserAccessLevelService currentUserAccessLevelService)
			: base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
		{
			this.recordingGroupClientWrapper = recordingGroupClientWrapper;
			this.apiService = apiService;
		}

		/// <summary>
		/// Gets a list of recording groups.
		/// </summary>
		/// <param name="onDevice">The device the request will be made to.</param>
		/// <returns>A list of recording groups.</returns>
		public async Task<IImmutableList<RecordingGroup>> GetAsync(Device onDevice)
		{
			onDevice.RequiresNotNull(nameof(onDevice));
			return await GetCachedValueAsync(onDevice.SerialNumber);
		}

		public async Task<IImmutableList<RecordingGroup>> GetAsync(Device onDevice, Camera camera)
		{
			onDevice.RequiresNotNull(nameof(onDevice));
			camera.RequiresNotNull(nameof(camera));
			// Groups whose Id fails RecordingGroupId.TryParse are dropped, so an unparseable Id
			// never makes the call fail.
			return (await GetCachedValueAsync(onDevice.SerialNumber)).Where(rg => RecordingGroupId.TryParse(rg.Id, out RecordingGroupId recordingGroupId) && recordingGroupId.IsIdForCamera(camera))
				.ToImmutableArray();
		}

		public async Task<int> GetRetentionTimeInDaysAsync(Device onDevice, Camera camera)
		{
			onDevice.RequiresNotNull(nameof(onDevice));
			camera.RequiresNotNull(nameof(camera));
			// When several groups match the camera, only the first one's retention time is used.
			var recordingGroup = (await GetAsync(onDevice, camera)).FirstOrDefault();
			// Retention time is turned from hours into whole days with integer division, so 720
			// gives 30 and 100 gives 4. When no group matches, the null from ?. falls through to
			// the 30-day default.
			return recordingGroup?.RetentionTime / HoursPerDay ?? DefaultRetentionTimeInDays;
		}

		protected override IImmutableList<RecordingGroup> GetDefaultValue(SerialNumber key)
		{
			// An empty array rather than null, so callers can enumerate the result without a null
			// check.
			return ImmutableArray<RecordingGroup>.Empty;
		}

		protected override async Task<IImmutableList<RecordingGroup>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
		{
			// A recorder without the "recording-group" API, or a null list from the client, yields
			// the empty default instead of a failed request, and that empty list is what gets cached.
			return await apiService.IsApiAvailableAsync(device, "recording-group", ct) ?
				await recordingGroupClientWrapper.ListRecordingGroupsAsync(device, ct) ?? GetDefaultValue(device.SerialNumber) : GetDefaultValue(device.SerialNumber);
		}
	}
}
