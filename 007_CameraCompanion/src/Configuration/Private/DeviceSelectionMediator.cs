/*
 * Holds the current device selection as a serial number and broadcasts changes to it.
 * NotifySelectionChange emits only when the serial differs from the stored one, so repeated calls
 * with the same serial are silent. Because a plain Subject is used, late subscribers get no past
 * value. TryGet reads the stored serial instead.
 */
using System;
using System.Reactive.Subjects;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.ApplicationStartup.Services;
using CameraCompanion.Configuration.NonCameraDevice;
using Common;

namespace CameraCompanion.Configuration.Private
{
	[SingleInstance]
	internal class DeviceSelectionMediator : IDeviceSelectionNotifier, IDeviceSelectionPublisher, IDeviceSelectionService, IAutoStartedPlugin, IDisposable
	{
		private readonly Subject<DeviceSelectionChangedNotification> subject = new Subject<DeviceSelectionChangedNotification>();
		private         SerialNumber                                 serial;

		public IObservable<DeviceSelectionChangedNotification> DeviceSelectionChange => subject;

		public void NotifySelectionChange(SerialNumber serialNumber)
		{
			if (serialNumber != serial)
			{
				var deviceName = serialNumber.IsEmpty ? "No device" : serialNumber.ToString();
				Log.Debug($"Device selection changed: {deviceName}.");

				serial = serialNumber;
				subject.OnNext(new DeviceSelectionChangedNotification(serialNumber));
			}
		}

		public bool TryGet(out SerialNumber serialNumber)
		{
			serialNumber = serial;

			// This returns false when the stored serial's text is null or whitespace, and true
			// otherwise.
			return !string.IsNullOrWhiteSpace(serialNumber);
		}

		public void Start()
		{
		}

		public void Dispose() { subject.Dispose(); }
	}
}
