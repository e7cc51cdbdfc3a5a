/*
 * Keeps an in-memory map from device serial number to firmware version. Session device
 * notifications seed an entry when a device is being added and clear it on removal, while firmware
 * version updated notifications write the reported version. TryGetFirmwareVersion only reads the
 * map. Both subscriptions are made in the constructor, and Dispose detaches them.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using System;
    using System.Collections.Concurrent;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.Devices.Firmware.Event;
    using CameraCompanion.Session;
    using CameraCompanion.Session.Notifications;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal sealed class FirmwareVersionService : IFirmwareVersionService, IAutoStartedPlugin
    {
        /// <summary>
        /// A concurrent dictionary lets both handlers and TryGetFirmwareVersion run at the same
        /// time without extra locking.
        /// </summary>
        private readonly ConcurrentDictionary<string, string> serialToFirmwareVersionDictionary =
            new ConcurrentDictionary<string, string>();

        private IDisposable sessionDeviceSubscription;
        private IDisposable firmwareVersionUpdatedSubscription;

        public FirmwareVersionService(
            ISessionDeviceNotifier sessionDeviceNotifier,
            IFirmwareVersionUpdatedEventNotifier firmwareVersionUpdatedEventNotifier)
        {
            this.sessionDeviceSubscription =
                sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleSessionDeviceChanged);

            this.firmwareVersionUpdatedSubscription =
                firmwareVersionUpdatedEventNotifier.FirmwareVersionUpdatedEvent.Subscribe(
                    HandleFirmwareVersionUpdated);
        }

        public bool TryGetFirmwareVersion(global::Common.SerialNumber serialNumber, out string firmwareVersion)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // For a serial that is neither in a session nor ever reported by an update event, this
            // returns false and sets the version to null.
            return this.serialToFirmwareVersionDictionary.TryGetValue(serialNumber, out firmwareVersion);
        }

        public void Dispose()
        {
            this.sessionDeviceSubscription?.Dispose();
            this.firmwareVersionUpdatedSubscription?.Dispose();
            // Nulling the fields, together with the ?. calls above, makes a second Dispose a
            // no-op.
            this.sessionDeviceSubscription = null;
            this.firmwareVersionUpdatedSubscription = null;
        }

        /// <summary>
        /// Empty because subscribing already happened in the constructor.
        /// </summary>
        public void Start()
        {
        }

        private void HandleSessionDeviceChanged(SessionDeviceNotification notification)
        {
            switch (notification)
            {
                case SessionDeviceAddingNotification added:
                    // TryAdd keeps an existing entry, so a version already stored for this serial,
                    // for example from an update event, is not replaced by the session's version.
                    this.serialToFirmwareVersionDictionary.TryAdd(notification.SerialNumber, added.StartSessionDevice.FirmwareVersion);
                    break;
                case SessionDeviceRemovedNotification _:
                    string removedFirmwareVersion;
                    this.serialToFirmwareVersionDictionary.TryRemove(notification.SerialNumber, out removedFirmwareVersion);
                    break;
            }
        }

        private void HandleFirmwareVersionUpdated(IFirmwareVersionUpdatedEventNotification notification)
        {
            this.serialToFirmwareVersionDictionary.AddOrUpdate(notification.SerialNumber, notification.FirmwareVersion);
        }
    }
}
