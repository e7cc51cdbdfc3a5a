/*
 * Tracks a combined connection status for each session device, keyed by serial number, and
 * publishes a notification whenever it changes. When a session device is being added, its entry is
 * seeded from the device's initial device and agent network statuses; removal drops it. A network
 * status event for a device, or for an agent shared by several devices, replaces the stored pair,
 * and the derived status before and after decides whether to notify. The dictionary is guarded by
 * a lock, and notifications are raised outside it. In standalone mode GetStatus reports Ok without
 * consulting the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using NorraRia.Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Standalone;
using CameraCompanion.Session;
using CameraCompanion.Session.Notifications;
using Common;

namespace CameraCompanion.Devices.DeviceConnection.Private
{
    [SingleInstance]
    internal class ConnectionStatusService : IConnectionStatusService, IDisposable
    {
        private readonly IDisposable sessionDeviceChangedSubscription;
		private readonly IDisposable networkStatusSubscription;
        private readonly IStandaloneDeviceService standaloneDeviceService;
	    private readonly IDeviceService deviceService;
        /// <summary>
        /// Guards every read and write of statuses.
        /// </summary>
        private readonly object statusLock = new object();
        /// <summary>
        /// Keyed by serial number. An entry exists only between a device's adding and removed
        /// notifications, and network events for serials without one are dropped.
        /// </summary>
        private readonly Dictionary<string, DeviceConnection> statuses;
        private readonly Subject<ConnectionStatusChangedNotification> subject;

        public ConnectionStatusService(
            ISessionDeviceNotifier sessionDeviceNotifier,
            INetworkStatusEventNotifier networkStatusEventNotifier,
            IStandaloneDeviceService standaloneDeviceService,
	        IDeviceService deviceService)
        {
            this.standaloneDeviceService = standaloneDeviceService;
	        this.deviceService = deviceService;
	        subject = new Subject<ConnectionStatusChangedNotification>();
            statuses = new Dictionary<string, DeviceConnection>();

            // Subscriptions are made last so the handlers never see an unassigned dictionary or
            // subject.
            sessionDeviceChangedSubscription = sessionDeviceNotifier.SessionDeviceChanged.Subscribe(HandleSessionDeviceChanged);
            networkStatusSubscription = networkStatusEventNotifier.NetworkStatusChanged.Subscribe(HandleNetworkStatusChanged);
        }

        public IObservable<ConnectionStatusChangedNotification> ConnectionStatusChanged => subject;

        public ConnectionStatus GetStatus(SerialNumber serialNumber)
        {
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber, nameof(serialNumber));

            // Standalone mode short-circuits before any lookup, so an unknown serial is not logged
            // there.
            if (standaloneDeviceService.RunsInStandaloneMode)
            {
                return ConnectionStatus.Ok;
            }

            lock (statusLock)
            {
                if (statuses.TryGetValue(serialNumber, out var connection))
                {
                    return connection.ConnectionStatus;
                }
            }

            // Reached for serials with no entry, for example before the adding notification
            // arrives or after removal.
            Log.Warn($"Could not find {serialNumber} in status dictionary while fetching status.");
            return ConnectionStatus.Unknown;
        }

		public void Dispose()
		{
			subject.Dispose();
			networkStatusSubscription.Dispose();
			sessionDeviceChangedSubscription.Dispose();
		}

        /// <summary>
        /// Any other notification type falls through the switch and is ignored.
        /// </summary>
        private void HandleSessionDeviceChanged(SessionDeviceNotification notification)
        {
            switch (notification)
            {
                case SessionDeviceAddingNotification addingNotification:
                    Initialize(addingNotification.StartSessionDevice);
                    break;

                case SessionDeviceRemovedNotification removedNotification:
                    lock (statusLock)
                    {
                        statuses.Remove(removedNotification.SerialNumber);
                    }
                    break;
            }
        }

        private void HandleNetworkStatusChanged(NetworkStatusChangedNotificationBase notification)
        {
            switch (notification)
            {
                case AgentNetworkStatusChangedNotification agentNotification:
                    HandleAgentNetworkStatusChanged(agentNotification);
                    break;

                case DeviceNetworkStatusChangedNotification deviceNotification:
                    HandleDeviceNetworkStatusChanged(deviceNotification);
                    break;
            }
        }

        /// <summary>
        /// Maps the event's device id to a session device, then keeps the stored agent status and
        /// replaces only the device half.
        /// </summary>
        private void HandleDeviceNetworkStatusChanged(DeviceNetworkStatusChangedNotification notification)
        {
            CompanionDevice device;
            if (!deviceService.TryGetDeviceById(notification.Id, out device))
            {
                Log.Debug($"Ignoring connection status event {notification.NewStatus} for {notification.Id} because it's not in session.");
                return;
            }

            DeviceConnection deviceConnection;
            DeviceConnection updatedDeviceConnection;
            lock (statusLock)
            {
                // A device known to the device service but not yet seeded here is skipped without
                // notifying.
                if (!statuses.TryGetValue(device.SerialNumber, out deviceConnection))
                {
                    return;
                }
                updatedDeviceConnection = UpdateDeviceConnection(device.SerialNumber, notification.NewStatus, deviceConnection.AgentStatus);
            }

            // The old status comes from the snapshot taken under the lock and the new one from the
            // replacement. For example, a stored device status other than Connected with agent
            // Connected is NoContact; an event reporting Connected makes it Ok, so one
            // notification goes from NoContact to Ok. A repeat of that event stays silent.
            NotifyIfChanged(device, updatedDeviceConnection.ConnectionStatus, deviceConnection.ConnectionStatus);
        }

        /// <summary>
        /// One agent event fans out to every session device under that agent id. Each device keeps
        /// its own device status and takes the new agent status.
        /// </summary>
        private void HandleAgentNetworkStatusChanged(AgentNetworkStatusChangedNotification notification)
        {
            var devices = deviceService.GetDevicesForAgentId(notification.Id);
            if (devices.IsEmpty())
            {
                Log.Debug($"Ignoring connection status event {notification.NewStatus} for {notification.Id} because it's not in session.");
                return;
            }

            foreach (var device in devices)
            {
                DeviceConnection deviceConnection;
                DeviceConnection updatedDeviceConnection;
                // Locking per device rather than around the whole loop lets notifications for
                // earlier devices go out before later ones are updated.
                lock (statusLock)
                {
                    if (!statuses.TryGetValue(device.SerialNumber, out deviceConnection))
                    {
                        continue;
                    }

                    updatedDeviceConnection = UpdateDeviceConnection(device.SerialNumber, deviceConnection.DeviceStatus, notification.NewStatus);
                }

                NotifyIfChanged(device, updatedDeviceConnection.ConnectionStatus, deviceConnection.ConnectionStatus);
            }
        }

        /// <summary>
        /// Must be called with statusLock held. Entries are replaced rather than mutated, so a
        /// DeviceConnection read earlier stays a valid snapshot of the old status.
        /// </summary>
        private DeviceConnection UpdateDeviceConnection(SerialNumber serialNumber, NetworkStatus deviceStatus, NetworkStatus agentStatus)
        {
            var updatedDeviceConnection = new DeviceConnection(deviceStatus, agentStatus);
            statuses[serialNumber] = updatedDeviceConnection;
            return updatedDeviceConnection;
        }

        /// <summary>
        /// Compares only the derived status, so a change between two network statuses that both
        /// give NoContact raises nothing.
        /// </summary>
        private void NotifyIfChanged(CompanionDevice device, ConnectionStatus newConnectionStatus, ConnectionStatus oldConnectionStatus)
        {
            if (newConnectionStatus != oldConnectionStatus)
            {
                subject.OnNext(new ConnectionStatusChangedNotification(device.SerialNumber, device.Id, oldConnectionStatus, newConnectionStatus));
            }
        }

        /// <summary>
        /// Overwrites any existing entry for the serial. A device added again therefore starts over
        /// from its initial statuses, without a notification.
        /// </summary>
        private void Initialize(StartSessionDevice device)
        {
            lock (statusLock)
            {
                statuses[device.SerialNumber] = new DeviceConnection(device.InitialDeviceNetworkStatus, device.InitialAgentNetworkStatus);
            }
        }

        /// <summary>
        /// Immutable snapshot of the last known device and agent network statuses for one serial.
        /// </summary>
        private class DeviceConnection
        {
            public DeviceConnection(NetworkStatus deviceStatus, NetworkStatus agentStatus)
            {
                DeviceStatus = deviceStatus;
                AgentStatus = agentStatus;
            }

            public NetworkStatus DeviceStatus { get; }

            public NetworkStatus AgentStatus { get; }

            /// <summary>
            /// Ok only when both device and agent are Connected; any other combination, including
            /// Unknown values, is NoContact.
            /// </summary>
            public ConnectionStatus ConnectionStatus
            {
                get
                {
                    if (DeviceStatus == NetworkStatus.Connected &&
                        AgentStatus == NetworkStatus.Connected)
                    {
                        return ConnectionStatus.Ok;
                    }
                    
                    return ConnectionStatus.NoContact;
                }
            }
        }
    }
}
