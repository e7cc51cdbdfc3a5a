/*
 * Merges each device's connection state and maintenance state into one DeviceStatus stream. The
 * constructor subscribes to connection, maintenance, event-stream and user-deletion events. Each
 * handler builds a DeviceStatusChangedNotification carrying the serial number, the new status and
 * the old status, and pushes it through one Subject exposed as StatusChanged. Maintenance takes
 * priority over connection state, both in GetStatus and in the connection handler. Losing the
 * event stream, or the current user losing access to the current site or its organization, reports
 * every known device as NoContact. A reconnect rebuilds statuses from the cloud's device and agent
 * network states.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using NorraRia.Common;
using CameraCompanion.ApplicationWindow.Error;
using CameraCompanion.NorraRia.Communication;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Devices.DeviceConnection;
using CameraCompanion.Sites;
using CameraCompanion.Wrappers.Connect.Devices;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Common;

namespace CameraCompanion.Devices.Status.Private
{
    [SingleInstance]
    internal class DeviceStatusService : IDeviceStatusService, IDisposable
    {
        private readonly IMaintenanceStatusService maintenanceStatusService;
        private readonly IDeviceService deviceService;
        private readonly IDevicesClientWrapper devicesClientWrapper;
        private readonly ISiteService siteService;
        private readonly IConnectionStatusService connectionStatusService;
        private readonly ICurrentUserService currentUserService;
        private readonly ICommunicationAgentService communicationAgentService;
        /// <summary>
        /// Lazy, so the overlay service is only resolved the first time the event stream reports a
        /// connection.
        /// </summary>
        private readonly Lazy<IErrorOverlayService> errorOverlayService;

        /// <summary>
        /// Every handler pushes into this one subject, so StatusChanged subscribers see changes
        /// from all sources in the order the handlers run.
        /// </summary>
        private readonly Subject<DeviceStatusChangedNotification> subject;

        public DeviceStatusService(
            IConnectionStatusService connectionStatusService,
            IMaintenanceStatusService maintenanceStatusService,
            IEventStreamConnectionNotifier eventStreamConnectionNotifier,
            IDeviceService deviceService,
            IDevicesClientWrapper devicesClientWrapper,
            ISiteService siteService,
            ICollaboratorEventNotifier collaboratorEventNotifier,
            IOrganizationEventNotifier organizationEventNotifier,
            ICurrentUserService currentUserService,
            ICommunicationAgentService communicationAgentService,
            Lazy<IErrorOverlayService> errorOverlayService)
        {
            this.connectionStatusService = connectionStatusService;
            this.maintenanceStatusService = maintenanceStatusService;
            this.deviceService = deviceService;
            this.devicesClientWrapper = devicesClientWrapper;
            this.siteService = siteService;
            this.currentUserService = currentUserService;
            this.errorOverlayService = errorOverlayService;
            this.communicationAgentService = communicationAgentService;
            subject = new Subject<DeviceStatusChangedNotification>();
            connectionStatusService.ConnectionStatusChanged.Subscribe(HandleConnectionStatusChangedEvent);
            maintenanceStatusService.MaintenanceStatusChanged.Subscribe(HandleMaintenanceStatusChanged);

            // The handler returns a Task that the Subscribe callback cannot await, so the task is
            // passed to FailOnFaulted instead of being dropped.
            eventStreamConnectionNotifier.ConnectionChanged.Subscribe(
                n => { HandleEventStreamConnectionChangedAsync(n).FailOnFaulted(); });

            // Only deletions pass the filter: removal from the site's folder or from its
            // organization cuts the current user's access to the devices.
            collaboratorEventNotifier.CollaboratorEvent
                .Where(n => n.EventType == EventType.Deleted)
                .Subscribe(HandleCollaboratorRemoved);

            organizationEventNotifier.OrganizationUserEvent
                .Where(n => n.EventType == EventType.Deleted)
                .Subscribe(HandleOrganizationUserDeleted);
        }

        public IObservable<DeviceStatusChangedNotification> StatusChanged => subject;

        /// <summary>
        /// Maintenance wins over connection state. Otherwise the connection status is mapped
        /// through Convert, for example InvalidCredentials becomes NoContact.
        /// </summary>
        public DeviceStatus GetStatus(SerialNumber serialNumber)
        {
            return maintenanceStatusService.IsInMaintenance(serialNumber) 
                ? DeviceStatus.InMaintenance : Convert(connectionStatusService.GetStatus(serialNumber));
        }

        public void Dispose()
        {
            subject.Dispose();
        }

        private void HandleMaintenanceStatusChanged(MaintenanceStatusChangedNotification notification)
        {
            // When a device enters maintenance, the new status is InMaintenance and the old status
            // is the current mapped connection status.
            if (notification.IsInMaintenance)
            {
                var sn = new DeviceStatusChangedNotification(
                    notification.SerialNumber, DeviceStatus.InMaintenance, Convert(connectionStatusService.GetStatus(notification.SerialNumber)));
                subject.OnNext(sn);
                return;
            }

            // When it leaves maintenance, the arguments swap: the new status is the mapped
            // connection status and the old one is InMaintenance.
            var nonMaintenanceNotification = new DeviceStatusChangedNotification(
                notification.SerialNumber, Convert(connectionStatusService.GetStatus(notification.SerialNumber)), DeviceStatus.InMaintenance);
            subject.OnNext(nonMaintenanceNotification);
        }

        private async Task HandleEventStreamConnectionChangedAsync(EventStreamConnectionNotification notification)
        {
            if (notification.Connected)
            {
                if (errorOverlayService.Value.Errors.Any(e => e != EventStreamError.Connection))
                {
                    // Errors other than the connection error keep the overlay after reconnect
                    return;
                }
                if (siteService.TryGetCurrentSite(out var currentSite))
                {
                    // Statuses are rebuilt from the cloud's view. With no current site, or a null
                    // or empty device list, no notifications are sent.
                    var infos = await devicesClientWrapper.TryGetDevicesAsync(currentSite.Id, CancellationToken.None);
                    if (infos == null || infos.IsEmpty())
                    {
                        return;
                    }

                    // Each device's network status is combined with that of its agent, so a null
                    // agent list ends the refresh without notifications.
                    var agents = await communicationAgentService.GetAllAgentsInFolderAsync(currentSite.Id, CancellationToken.None);
                    if (agents == null)
                    {
                        return;
                    }

                    foreach (var info in infos)
                    {
                        // A device whose agent is absent from the list gets a null agent, which
                        // counts as Unknown and makes the combined status Unknown.
                        var agent = agents.SingleOrDefault(a => a.Id == info.AgentId);
                        var sn = new DeviceStatusChangedNotification(
                            info.SerialNumber,
                            ConvertFromNetworkStatuses(info.InitialNetworkStatus, agent?.NetworkStatus ?? NetworkStatus.Unknown),
                            GetStatus(info.SerialNumber));
                        subject.OnNext(sn);
                    }
                }
            }
            else
            {
                // When the stream drops, every locally known device is reported as NoContact, with
                // its previous status from GetStatus.
                foreach (var sn in deviceService.GetSerialNumbers())
                {
                    var notificationStatus = new DeviceStatusChangedNotification(sn, DeviceStatus.NoContact, GetStatus(sn));
                    subject.OnNext(notificationStatus);
                }
            }
        }

        private void HandleCollaboratorRemoved(CollaboratorEventNotification notification)
        {
            // Without a current user the event cannot be matched to this session, so it is logged
            // and dropped.
            var currentUserInfo = currentUserService.CurrentUser;
            if (currentUserInfo == null)
            {
                Log.Warn("Collaborator changed notification but current user info missing. Ignore event.");
                return;
            }
            // All three must hold: the removed user is the current user, a current site exists,
            // and the event's folder id equals that site's id.
            if (notification.UserId == currentUserInfo.Id && siteService.TryGetCurrentSite(out var site)
                && notification.FolderId == site.Id)
            {
                // Current user removed from current site
                foreach (var sn in deviceService.GetSerialNumbers())
                {
                    var pairStatus = new DeviceStatusChangedNotification(sn, DeviceStatus.NoContact, GetStatus(sn));
                    subject.OnNext(pairStatus);
                }
            }
        }

        private void HandleOrganizationUserDeleted(OrganizationUserEventNotification notification)
        {
            var currentUserInfo = currentUserService.CurrentUser;
            if (currentUserInfo == null)
            {
                Log.Warn("Got user removed from organization event but current user info missing. Ignoring event.");
                return;
            }
            // Same check as for collaborator removal, but the event is matched on the current
            // site's organization id instead of its folder.
            if (notification.UserId == currentUserInfo.Id && siteService.TryGetCurrentSite(out var site)
                && notification.OrganizationId == site.OrganizationId)
            {
                // Current user left organization
                foreach (var sn in deviceService.GetSerialNumbers())
                {
                    var pairStatus = new DeviceStatusChangedNotification(sn, DeviceStatus.NoContact, GetStatus(sn));
                    subject.OnNext(pairStatus);
                }
            }
        }

        private void HandleConnectionStatusChangedEvent(ConnectionStatusChangedNotification notification)
        {
            // Connection changes for a device in maintenance send nothing, since its reported
            // status stays InMaintenance. The leaving-maintenance handler reports the connection
            // status later.
            if (!maintenanceStatusService.IsInMaintenance(notification.SerialNumber))
            {
                var sn = new DeviceStatusChangedNotification(
                    notification.SerialNumber, Convert(notification.NewStatus), Convert(notification.OldStatus));
                subject.OnNext(sn);
            }
        }

        /// <summary>
        /// InvalidCredentials is folded into NoContact, and any unlisted enum value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static DeviceStatus Convert(ConnectionStatus status)
        {
            switch (status)
            {
                case ConnectionStatus.Ok:
                    return DeviceStatus.Ok;
                case ConnectionStatus.NoContact:
                case ConnectionStatus.InvalidCredentials:
                    return DeviceStatus.NoContact;
                case ConnectionStatus.Unknown:
                    return DeviceStatus.Unknown;
                default:
                    throw new ArgumentOutOfRangeException(nameof(status), status, null);
            }
        }

        /// <summary>
        /// Returns Ok only when both sides are Connected. An Unknown on either side gives Unknown,
        /// and anything else gives NoContact. Example: a Connected device with an Unknown agent
        /// gives Unknown.
        /// </summary>
        private static DeviceStatus ConvertFromNetworkStatuses(NetworkStatus deviceStatus, NetworkStatus agentStatus)
        {
            if (deviceStatus == NetworkStatus.Connected
                && agentStatus == NetworkStatus.Connected)
            {
                return DeviceStatus.Ok;
            }
            if (deviceStatus == NetworkStatus.Unknown 
                || agentStatus == NetworkStatus.Unknown)
            {
                return DeviceStatus.Unknown;
            }
            return DeviceStatus.NoContact;
        }
    }
}
