/*
 * Keeps the latest address info for each device serial number and republishes every change on an
 * observable. Entries are created when a session device is being added. They are then rewritten,
 * never removed here, when the protocol scheme changes or new device info carries an address. Each
 * write replaces the whole entry under a lock and is published after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Types.Primitives;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
	[SingleInstance]
	internal class IpAddressCache : IIpAddressCache
	{
		private readonly Dictionary<SerialNumber, DeviceAddressInfo> connectionInfos =
			new Dictionary<SerialNumber, DeviceAddressInfo>();

		private readonly object locker = new object();
		private readonly Subject<DeviceAddressInfo> deviceConnectionInfoSubject =
			new Subject<DeviceAddressInfo>();

		public IpAddressCache(
			ISessionDeviceNotifier sessionDeviceNotifier,
			IProtocolSchemeNotifier protocolSchemeNotifier,
			IDeviceInfoEventNotifier deviceInfoEventNotifier)
		{
			sessionDeviceNotifier.SessionDeviceChanged.OfType<SessionDeviceAddingNotification>().Subscribe(HandleSessionDeviceAdding);
			protocolSchemeNotifier.ProtocolSchemeChanged.Subscribe(HandleProtocolSchemeChanged);
			deviceInfoEventNotifier.DeviceInfoUpdated.Subscribe(DeviceInfoUpdated);
		}

		public IObservable<DeviceAddressInfo> DeviceConnectionChanged => this.deviceConnectionInfoSubject;

		public void AddOrUpdate(DeviceAddressInfo deviceAddress)
		{
			Parameter.RequiresNotNull(deviceAddress, nameof(deviceAddress));
			SetConnectionInfo(deviceAddress);
		}

		public DeviceAddressInfo Get(SerialNumber serialNumber)
		{
			lock (this.locker)
			{
				DeviceAddressInfo connection;
				if (this.connectionInfos.TryGetValue(serialNumber, out connection))
				{
					return connection;
				}
			}

            // After Asserter.Fail, null is returned, and both event handlers check for it and skip
            // the update.
            Asserter.Fail("Connection for serial {0} is missing.", serialNumber);
            return null;
		}

		public bool HasConnectionInfo(SerialNumber serialNumber)
		{
			lock (this.locker)
			{
				return this.connectionInfos.ContainsKey(serialNumber);
			}
		}

		private void SetConnectionInfo(DeviceAddressInfo addressInfo)
		{
			Log.Trace($"Setting connection: {addressInfo}");
			lock (this.locker)
			{
				this.connectionInfos[addressInfo.SerialNumber] = addressInfo;
			}
			// Raised outside the lock so subscribers that call back into Get or HasConnectionInfo
			// do not run while the lock is held.
			this.deviceConnectionInfoSubject.OnNext(addressInfo);
		}

		private void HandleSessionDeviceAdding(
			SessionDeviceAddingNotification notification)
		{
			var device = notification.StartSessionDevice;
			// A blank address is stored as null rather than kept as whitespace.
			AddOrUpdate(
				new DeviceAddressInfo(
					notification.SerialNumber,
					device.Port,
					device.ProtocolScheme,
					string.IsNullOrWhiteSpace(device.Address) ? null : device.Address));
		}

		private void HandleProtocolSchemeChanged(ProtocolSchemeChangedNotification notification)
		{
			var connectionInfo = Get(notification.SerialNumber);
			if (connectionInfo == null)
			{
				return;
			}

			// Switching scheme also resets the port to that scheme's default while keeping the
			// address. Http gives 80 and any other scheme 443, so any earlier port is replaced.
			AddOrUpdate(
				new DeviceAddressInfo(
					notification.SerialNumber,
					notification.ProtocolScheme == Common.Constants.ProtocolScheme.Http ? 80U : 443U,
					notification.ProtocolScheme,
					connectionInfo.Address));
		}

		private void DeviceInfoUpdated(DeviceInfoNotification notification)
		{
			var connectionInfo = Get(notification.SerialNumber);
			// Blank addresses in device info are ignored so they never erase a known address.
			// Otherwise only the IPv4 address is replaced, through With.
			if (connectionInfo == null ||
			    string.IsNullOrWhiteSpace(notification.Address))
			{
				return;
			}

			AddOrUpdate(connectionInfo.With(ipv4Address: notification.Address));
		}
	}
}
