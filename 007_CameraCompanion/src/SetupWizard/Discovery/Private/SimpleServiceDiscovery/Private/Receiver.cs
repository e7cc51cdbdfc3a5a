/*
 * Runs an SSDP search on one network interface. It builds a UDP client for the interface endpoint
 * and starts a receive loop that passes each packet to a caller-supplied action. After that it
 * calls a subclass sender, which uses the same client. Cancellation closes and disposes that
 * client to unblock a pending receive, and the resulting disposed-object or shutdown socket errors
 * count as a normal stop. Security errors and any other socket errors are rethrown as
 * SsdpException.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Common.Net;

namespace CameraCompanion.SetupWizard.Discovery.Private.SimpleServiceDiscovery.Private
{
	/// <summary>
	/// Receiver
	/// </summary>
	internal abstract class Receiver : IReceiver
	{
		/// <summary>
		/// Applied to every client made by CreateUdpClient, this caps how many router hops the
		/// outgoing multicast requests can travel.
		/// </summary>
		private const int IpMulticastTimeToLive = 64;
		/// <summary>
		/// Called once per search, through CreateUdpClient, with the interface endpoint.
		/// </summary>
		private readonly Func<EndPoint, IUdpClientWrapper> udpClientWrapperProvider;
		private readonly IPEndPoint networkInterfaceEndPoint;

		#region Constructors

		internal Receiver(Func<EndPoint, IUdpClientWrapper> udpClientWrapperProvider, IPEndPoint networkInterfaceEndPoint)
		{
			this.udpClientWrapperProvider = udpClientWrapperProvider;
			this.networkInterfaceEndPoint = networkInterfaceEndPoint;
		}

		#endregion

		#region IReceiver implementation

		/// <summary>
		/// Starts announcement request.
		/// </summary>
		/// <param name="reportUdpResponseAction">The report action.</param>
		/// <param name="ct">The cancellation token.</param>
		/// <param name="deviceTypes">The device types.</param>
		/// <returns></returns>
		public async Task StartAnnouncementRequestAsync(Action<UdpResponse> reportUdpResponseAction, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct)
		{
			// Only the action is null-checked here; deviceTypes is handed to the subclass sender
			// unchecked.
			Parameter.RequiresNotNull(reportUdpResponseAction, nameof(reportUdpResponseAction));
			// Checking first means an already-cancelled token never opens a socket.
			ct.ThrowIfCancellationRequested();
			Log.Debug($"SSDP receiver started on interface: {networkInterfaceEndPoint}");
			try
			{
				IUdpClientWrapper udpClient = CreateUdpClient();
				// Disposing the registration at the end of the block stops a later cancellation
				// from touching this client; if the token is cancelled just before Register, the
				// callback runs at once and closes the client.
				using (RegisterCancellationAction(udpClient, ct))
				{
					Task receiverTask = StartReceiverTasksAsync(udpClient, reportUdpResponseAction, ct);
					Task senderTask = StartSenderTaskAsync(udpClient, deviceTypes, ct);
					// A failed sender closes the shared client so the blocked receive loop ends too.
					senderTask.ContinueWith(_ => udpClient.Close(), TaskContinuationOptions.OnlyOnFaulted);
					// The receive loop rarely returns on its own, because a blocking Receive only
					// ends when the client is closed; the resulting exception surfaces here and is
					// sorted by the catch blocks below.
					await Task.WhenAll(senderTask, receiverTask);
					Log.Info($"SSDP receiver and sender have finished: {networkInterfaceEndPoint}");
				}
			}
			catch (SecurityException securityException)
			{
				Log.Warn("Socket binding failed {0}", securityException);
				throw new SsdpException("Security error, {0}", securityException);
			}
			catch (ObjectDisposedException objectDisposedException)
			{
				// Receiver was closed to stop searching. This can happen normally. 
				Log.Info("Exception when closed udp client, may occur normally: {0}", objectDisposedException);
			}
			catch (SocketException socketException)
			{
				// An interrupted or shut-down socket is how a cancelled search ends, so it returns
				// quietly instead of throwing.
				if (IsSocketShutdownException(socketException))
				{
					Log.Debug("Socket was closed");
					return;
				}

				Log.Warn($"Retrieving data from socket failed for interface: {networkInterfaceEndPoint} " + $"| Error: {socketException}");
				throw new SsdpException("Socket error, {0}", socketException);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Subclasses send the search requests here; the receive loop is already running on the
		/// same client when this is called.
		/// </summary>
		protected abstract Task StartSenderTaskAsync(IUdpClientWrapper udpClient, IReadOnlyCollection<DeviceType> deviceTypes, CancellationToken ct);

		protected virtual IUdpClientWrapper CreateUdpClient()
		{
			IUdpClientWrapper udpClient = udpClientWrapperProvider(networkInterfaceEndPoint);
			udpClient.SetIPMulticastTimeToLive(IpMulticastTimeToLive);
			return udpClient;
		}

		protected virtual void ReceiveAnnouncements(IUdpClientWrapper udpClient, Action<UdpResponse> reportUdpResponseAction, CancellationToken ct)
		{
			Log.Debug($"Receive announcements started on interface {networkInterfaceEndPoint}");
			// The token is only checked between packets; a receive that is already waiting is
			// freed by the Close in the cancellation callback, which makes Receive throw rather
			// than letting this condition end the loop.
			while (!ct.IsCancellationRequested)
			{
				var udpResponse = udpClient.Receive();
				Log.Trace($"SSDP packet received from {udpResponse.Sender}");
				// The action runs synchronously on the loop's thread, so a slow handler delays the
				// next receive.
				reportUdpResponseAction(udpResponse);
			}

			Log.Debug($"Receive announcements completed on interface: {networkInterfaceEndPoint}");
		}

		private Task StartReceiverTasksAsync(IUdpClientWrapper udpClient, Action<UdpResponse> reportUdpResponseAction, CancellationToken ct)
		{
			return LongRunningTask.Run(() => ReceiveAnnouncements(udpClient, reportUdpResponseAction, ct));
		}

		/// <summary>
		/// Registers the cancellation to abort any blocking receive messages.
		/// </summary>
		/// <param name="udpClient"></param>
		/// <param name="ct"></param>
		private CancellationTokenRegistration RegisterCancellationAction(IUdpClientWrapper udpClient, CancellationToken ct)
		{
			// The callback runs on whichever thread cancels the token.
			return ct.Register(() =>
			{
				try
				{
					// UDP client will unblock any blocking receive request by close on the socket.
					udpClient.Close();
					Log.Debug($"SSDP receiver stopped on interface: {networkInterfaceEndPoint}");
				}
				catch (SocketException socketException)
				{
					Log.Info("Problems when closing udp client, may occur normally: {0}", socketException);
				}
				catch (ObjectDisposedException objectDisposedException)
				{
					Log.Info("Problems when closing udp client, may occur normally: {0}", objectDisposedException);
				}
				finally
				{
					// Dispose runs even when Close threw, so the client is released on every
					// cancellation path.
					udpClient.Dispose();
					udpClient = null;
					Log.Trace($"udpClient disposed on interface: {networkInterfaceEndPoint}");
				}
			});
		}

		#endregion

		/// <summary>
		/// Any exception that is not a SocketException throws InvalidCastException; the only caller
		/// passes a SocketException.
		/// </summary>
		private static bool IsSocketShutdownException(Exception exception)
		{
			const int blockingCallInterrupted = 10004;
			const int socketHasBeenShutDown = 10058;
			if (!(exception is SocketException socketException))
				throw new InvalidCastException("The exception is not an socket exception");
			// Compares the raw error code against the two named constants; any other code returns
			// false, so the caller logs a warning and throws SsdpException.
			return (int)socketException.SocketErrorCode == blockingCallInterrupted ||
			       (int)socketException.SocketErrorCode == socketHasBeenShutDown;
		}
	}
}
