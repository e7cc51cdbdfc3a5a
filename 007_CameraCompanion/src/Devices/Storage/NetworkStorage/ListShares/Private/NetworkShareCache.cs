/*
 * Reads the first network share configured on a device and caches the parsed result per serial
 * number. NetworkShareParser names the parameters the base class requests and turns the response
 * into a NetworkShareInfo, and the base class stores that value in the task cache. A device with
 * no complete share yields null rather than an object.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using CameraCompanion.Common.Service.Cache;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix;
using Telvonex.Vapix.Parameters;
using CameraCompanion.Configuration.Caching;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.ListShares.Private
{
	[SingleInstance]
	internal class NetworkShareCache : DeviceParameterCacheBase<NetworkShareInfo>, INetworkShareCache
	{
		public NetworkShareCache(NetworkShareParser paramParser, ITaskCache<SerialNumber, NetworkShareInfo> taskCache) : base(paramParser, taskCache)
		{
		}

		public Task<NetworkShareInfo> GetNetworkShareAsync(SerialNumber serialNumber)
		{
			return GetCachedValueAsync(serialNumber);
		}

		/// <summary>
		/// Null is the fallback value, so callers must handle a device without a usable share.
		/// </summary>
		protected override NetworkShareInfo GetDefaultValue(SerialNumber serialNumber)
		{
			return null;
		}
	}

	internal class NetworkShareParser : IDeviceParameterParser<NetworkShareInfo>
	{
		/// <summary>
		/// Only share index 0 is requested, so any further shares on the device are ignored.
		/// </summary>
		private static readonly IReadOnlyList<string> RequestParametersInternal = new[]
		{
			NetworkShare.N(0).Name,
			NetworkShare.N(0).Address,
			NetworkShare.N(0).Share,
			NetworkShare.N(0).Username,
			NetworkShare.N(0).ShareId,
		};

		public IReadOnlyList<string> RequestParameters => RequestParametersInternal;

		public NetworkShareInfo ParseValue(NameValueCollection parameterResponse)
		{
			var name = parameterResponse[NetworkShare.N(0).Name];
			var address = parameterResponse[NetworkShare.N(0).Address];
			var share = parameterResponse[NetworkShare.N(0).Share];
			var username = parameterResponse[NetworkShare.N(0).Username];
			var shareId = parameterResponse[NetworkShare.N(0).ShareId];

			// Username may be absent and is passed on as null; ShareId must be present but is not
			// stored in the result.
			if (name == null ||
			    address == null ||
			    share == null ||
			    shareId == null)
			{
				return null;
			}

			return new NetworkShareInfo(name, address, share, username);
		}
	}
}
