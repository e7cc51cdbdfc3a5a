/*
 * Lists the network shares configured on a camera through the share client. It first reads the
 * device attributes and checks for network storage support. An unsupported device gets an empty
 * list and no request is sent. If the client throws NoContactException, a connectivity check
 * follows: a reachable device produces a DeviceDiskException, otherwise the original
 * NoContactException is thrown again.
 */
#nullable enable

using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using Telvonex.Vapix.Shares;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Devices.ProductInfo;
using CameraCompanion.Devices.Storage.Disks;
using CameraCompanion.Wrappers.Vapix.Shares;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Private
{
	internal class NetworkShareService : INetworkShareService
	{
		private readonly IShareClientWrapper shareClient;
		private readonly IConnectivityService connectivityService;
		private readonly IDeviceAttributesStore staticDeviceInfoCache;

		public NetworkShareService(IShareClientWrapper shareClient, IConnectivityService connectivityService, IDeviceAttributesStore staticDeviceInfoCache)
		{
			this.shareClient = shareClient;
			this.connectivityService = connectivityService;
			this.staticDeviceInfoCache = staticDeviceInfoCache;
		}

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="device" /> is <i>null</i>.</exception>
		public async Task<IImmutableList<NetworkShare>> ListNetworkSharesAsync(Device device, CancellationToken ct)
		{
			Parameter.RequiresNotNull(device);
			Log.Debug($"Retrieving network shares for {device}.");
			// ConfigureAwait(false) resumes after the attribute lookup without returning to the
			// caller's context.
			if (!(await this.staticDeviceInfoCache.GetAttributesAsync(device, ProductType.Camera).ConfigureAwait(continueOnCapturedContext: false)).HasNetworkStorageSupport)
			{
				Log.Debug($"{device} is missing support for network storage.");
				// An empty list, not an exception, signals that the camera has no network storage.
				return ImmutableArray<NetworkShare>.Empty;
			}
			NoContactException ex = null;
			try
			{
				return await this.shareClient.ListNetworkSharesAsync(device, ct);
			}
			catch (NoContactException ex2)
			{
				ex = ex2;
				Log.Warn($"No contact when retrieving network shares for {device}. Checking connectivity.");
			}
			// The check tells a device that is unreachable apart from one that answers but cannot
			// list its shares.
			if (await this.connectivityService.CheckConnectivityAsync(ProductType.Camera, device, ct) == ConnectivityResult.Ok)
			{
				throw new DeviceDiskException($"Network shares could not be retrieved for {device}. Connection to device is OK.", null);
			}
			throw ex;
		}
	}
}
