/*
 * Starts one SSDP search on a single local address. It asks the injected factory for a receiver
 * bound to that address and then awaits the receiver's announcement request until it finishes or
 * the token is cancelled. Responses go straight to the caller's action, and exceptions from the
 * receiver propagate unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
	/// <summary>
	/// SearchAgent sends the discovery request for the given network interfaces and service types.
	/// </summary>
	internal class SearchAgent : ISearchAgent
	{
		private readonly Func<IPEndPoint, IActiveReceiver> activeReceiverProvider;

		#region Constructors

		public SearchAgent(Func<IPEndPoint, IActiveReceiver> activeReceiverProvider)
		{
			Parameter.RequiresNotNull(activeReceiverProvider);
			this.activeReceiverProvider = activeReceiverProvider;
		}

		#endregion

		#region ISearchAgent implementation

		public async Task SearchAsync(IPAddress ipAddress, Action<UdpResponse> reportUdpResponseAction, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct)
		{
			// If deviceTypes is null, string.Join throws here before any receiver is created.
			var typesString = string.Join(", ", deviceTypes);
			Log.Info($"SSDP discovery search starting for {typesString} on network interface: {ipAddress}");
			// Port 0 leaves the local port unspecified, so only the address chooses the interface.
			var receiver = activeReceiverProvider(new IPEndPoint(ipAddress, 0));
			await receiver.StartAnnouncementRequestAsync(reportUdpResponseAction, deviceTypes, ct);
			Log.Info($"SSDP discovery finished on network interface {ipAddress}");
		}

		#endregion
	}
}
