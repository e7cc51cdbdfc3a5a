/*
 * Decides whether a device supports a notification event type and maps camera application names
 * back to event types. IO events are answered by the IO support service, VMD is treated as
 * supported on mini cameras, and every other type is turned into an application name and looked
 * for among the applications running on the device. TryGetEventType does the reverse lookup from
 * an application name, ignoring case.
 */
using System;
using System.Collections.Generic;
using CameraCompanion.Devices.ProductInfo;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.IOPorts;

namespace CameraCompanion.Configuration.Notifications.Private
{
    [SingleInstance]
    internal sealed class NotificationEventTypeService : INotificationEventTypeService
    {
        private const string VmdApplicationName = "vmd";
        private const string FenceGuardApplicationName = "fenceguard";
        private const string LoiteringGuardApplicationName = "loiteringguard";
        private const string MotionGuardApplicationName = "motionguard";
        private const string ObjectAnalyticsApplicationName = "objectanalytics";

        private readonly IRunningCameraApplicationsService runningCameraApplicationsService;
        private readonly IDeviceAttributesStore deviceAttributesStore;
        private readonly IIOSupportService ioSupportService;

        /// <summary>
        /// Five name-to-type pairs with distinct values, which the SingleOrDefault reverse lookup
        /// below relies on; IOEvent has no entry and is handled before any lookup.
        /// </summary>
        private readonly IDictionary<string, NotificationEventType> supportedApplicationNames = new Dictionary<string, NotificationEventType>
        {
            { VmdApplicationName, NotificationEventType.Vmd },
            { FenceGuardApplicationName, NotificationEventType.FenceGuard },
            { LoiteringGuardApplicationName, NotificationEventType.LoiteringGuard },
            { MotionGuardApplicationName, NotificationEventType.MotionGuard },
            { ObjectAnalyticsApplicationName, NotificationEventType.ObjectAnalytics }
        };

        public NotificationEventTypeService(
            IRunningCameraApplicationsService runningCameraApplicationsService,
            IDeviceAttributesStore deviceAttributesStore,
            IIOSupportService ioSupportService)
        {
            this.runningCameraApplicationsService = runningCameraApplicationsService;
            this.deviceAttributesStore = deviceAttributesStore;
            this.ioSupportService = ioSupportService;
        }

        public async Task<bool> HasNotificationEventTypeAsync(Device device, NotificationEventType notificationEventType, CancellationToken ct)
        {
            // IO Event
            if (notificationEventType == NotificationEventType.IOEvent)
            {
                return await ioSupportService.HasIOSupportAsync(device);
            }

            // VMD and mini cameras
            if (notificationEventType == NotificationEventType.Vmd && await IsMiniCameraAsync(device))
            {
                return true;
            }

            // ACAP applications
            var applicationName = supportedApplicationNames.SingleOrDefault(kvp => kvp.Value == notificationEventType).Key;
            if (applicationName == null)
            {
                Log.Info($"Cannot verify if notification event type {notificationEventType} is available for {device}.");
                return false; // Not an ACAP application.
            }

            // A response without a result counts as unsupported; names compare ignoring case, so
            // "VMD" matches "vmd".
            var response = await runningCameraApplicationsService.GetNamesAsync(device, ct);
            return response.TryGetResult(out var applicationNames)
                   && applicationNames.Any(name => name.Equals(applicationName, StringComparison.OrdinalIgnoreCase));
        }

        public bool TryGetEventType(string applicationName, out NotificationEventType eventType)
        {
            Parameter.RequiresNotNullOrWhiteSpace(applicationName);

            // With no match the default pair comes back, so eventType is still assigned the enum's
            // default value while false is returned.
            var kvp = supportedApplicationNames.SingleOrDefault(
                akvp => akvp.Key.Equals(applicationName, StringComparison.OrdinalIgnoreCase));

            eventType = kvp.Value;
            return kvp.Key != null;
        }

        private async Task<bool> IsMiniCameraAsync(Device device)
        {
            // Only a VapixException from fetching attributes is logged and treated as not a mini
            // camera; any other exception propagates to HasNotificationEventTypeAsync.
            try
            {
                var attributes = await deviceAttributesStore.GetAttributesAsync(device, ProductType.Camera);
                return HardwareSupport.IsMiniCamera(attributes.HardwareId);
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to retrieve device attributes for {device}. {e}");
            }

            return false;
        }
    }
}
