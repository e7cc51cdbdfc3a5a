/*
 * Translates an NVR's IPv6 address to its IPv4 address and back, using two address caches. The
 * constructor subscribes to Bonjour discovery events, so every discovered PritaRo device with an
 * IPv6 address writes both directions into the caches. Lookups read the cache first. On a miss
 * they run a Bonjour discovery and read the cache once more. The result can still be null or empty
 * if that discovery did not supply the address.
 */
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.SetupWizard.Discovery;
using Common;

namespace CameraCompanion.Devices.Storage.NetworkStorage.Nvr
{
	[SingleInstance]
	internal class NvrIpv6InstallationService : INvrIpv6InstallationService
	{
		private readonly INvrIpv4AddressCache nvrIpv4AddressCache;
		private readonly INvrIpv6AddressCache nvrIpv6AddressCache;
		private readonly INvrDiscoveryService nvrDiscoveryService;

		public NvrIpv6InstallationService(INvrIpv4AddressCache nvrIpv4AddressCache, INvrIpv6AddressCache nvrIpv6AddressCache, INvrDiscoveryService nvrDiscoveryService, IDiscoveryMediator discoveryMediator)
		{
			this.nvrIpv4AddressCache = nvrIpv4AddressCache;
			this.nvrIpv6AddressCache = nvrIpv6AddressCache;
			this.nvrDiscoveryService = nvrDiscoveryService;
			// The subscription is made once, when this single instance is constructed, and fills
			// the caches from any discovery run.
			discoveryMediator.BonjourDeviceDiscovered.Subscribe(UpdateAddressCaches);
		}

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="ipv6Address" /> is <i>null</i>.</exception>
		public async Task<string?> TryGetIpv4AddressAsync(string ipv6Address, CancellationToken ct)
		{
			Parameter.RequiresNotNull(ipv6Address);
			string address = await nvrIpv4AddressCache.GetIpv4AddressAsync(ipv6Address);
			if (!string.IsNullOrEmpty(address))
			{
				return address;
			}
			// The second read returns whatever the discovery run added; the discovery is not
			// retried.
			await UpdateCachesWithBonjourDiscoveryAsync(ct);
			return await nvrIpv4AddressCache.GetIpv4AddressAsync(ipv6Address);
		}

		/// <exception cref="T:Telvonex.Core.Contracts.Private.ParameterContractException"> <paramref name="ipv4Address" /> is <i>null</i>.</exception>
		public async Task<string?> TryGetIpv6AddressAsync(string ipv4Address, CancellationToken ct)
		{
			Parameter.RequiresNotNull(ipv4Address);
			string address = await nvrIpv6AddressCache.GetIpv6AddressAsync(ipv4Address);
			if (!string.IsNullOrEmpty(address))
			{
				return address;
			}
			await UpdateCachesWithBonjourDiscoveryAsync(ct);
			return await nvrIpv6AddressCache.GetIpv6AddressAsync(ipv4Address);
		}

		private async Task UpdateCachesWithBonjourDiscoveryAsync(CancellationToken ct)
		{
			Log.Info("Starting bonjour discovery for finding NVR addresses");
			await nvrDiscoveryService.UpdateCachesWithBonjourDiscoveryAsync(ct);
		}

		private void UpdateAddressCaches(DiscoveredDevice discoveredDevice)
		{
			// Devices of other types, and PritaRo devices without an IPv6 address, are ignored.
			if (discoveredDevice.DeviceType == DeviceType.PritaRo && !string.IsNullOrEmpty(discoveredDevice.Ipv6Address))
			{
				string ipv6Address = discoveredDevice.Ipv6Address;
				string ipv4Address = discoveredDevice.Ipv4Address;
				// Each cache is keyed by the other family's address cast to SerialNumber, so the
				// IPv4 cache maps IPv6 to IPv4 and the IPv6 cache maps IPv4 to IPv6.
				nvrIpv4AddressCache.UpdateCache((SerialNumber)ipv6Address, ipv4Address);
				nvrIpv6AddressCache.UpdateCache((SerialNumber)ipv4Address, ipv6Address);
			}
		}
	}
}
