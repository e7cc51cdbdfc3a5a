/*
 * Caches, per NVR serial number, the list of devices directly connected to it. On a cache miss the
 * base class calls RetrieveValueToCacheAsync, which asks INvrConnectedDevicesService for the list.
 * Locking, task caching and access-level checks come from the base class. When no value can be
 * supplied, the shared empty immutable array is returned, so callers get an empty list and never
 * null from the default.
 */
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Configuration.Caching.Nvr.Private;
using CameraCompanion.Devices.Nvr;
using CameraCompanion.Common.Service.Cache;
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Sites.Access.User;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr.ConnectedDevices.Private
{
	[SingleInstance]
	internal class NvrDirectlyConnectedDevicesCache : NvrCacheBase<IImmutableList<DirectlyConnectedDevice>>, INvrDirectlyConnectedDevicesCache
	{
		/// <summary>
		/// A single empty instance is reused for every default result instead of allocating a new
		/// one each time.
		/// </summary>
		private readonly IImmutableList<DirectlyConnectedDevice> defaultValue = ImmutableArray<DirectlyConnectedDevice>.Empty;
		private readonly INvrConnectedDevicesService nvrConnectedDevicesService;

		/// <summary>
		/// Administrator is the only access level listed as valid.
		/// </summary>
		protected override UserAccessLevel[] ValidUserAccessLevels { get; } = { UserAccessLevel.Administrator };

		public NvrDirectlyConnectedDevicesCache(INvrService nvrService, IDeviceSerialLocker deviceSerialLocker, ISimpleTaskCache<SerialNumber> taskCache, INvrConnectedDevicesService nvrConnectedDevicesService, ICurrentUserAccessLevelService currentUserAccessLevelService) : base(nvrService, deviceSerialLocker, taskCache, currentUserAccessLevelService)
		{
			this.nvrConnectedDevicesService = nvrConnectedDevicesService;
		}

		public Task<IImmutableList<DirectlyConnectedDevice>> GetAsync(SerialNumber serialNumber)
		{
			return GetCachedValueAsync(serialNumber);
		}

		protected override IImmutableList<DirectlyConnectedDevice> GetDefaultValue(SerialNumber serialNumber)
		{
			return defaultValue;
		}

		/// <summary>
		/// Called by the base cache when it needs a fresh value.
		/// </summary>
		protected override Task<IImmutableList<DirectlyConnectedDevice>> RetrieveValueToCacheAsync(Device device, CancellationToken ct)
		{
			return nvrConnectedDevicesService.GetDevicesAsync(device, ct);
		}
	}
}
