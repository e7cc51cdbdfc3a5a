using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using System;
using CameraCompanion.Devices.ProductInfo;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Applications.Acaps;
using CameraCompanion.Devices.Attributes;
using CameraCompanion.Devices.IOPorts;
using CameraCompanion.Configuration.Notifications.Private;

namespace CameraCompanion.Configuration.Notifications
{
    /// <summary>
    /// Implemented by NotificationEventTypeService.
    /// </summary>
    internal interface INotificationEventTypeService
    {
        Task<bool> HasNotificationEventTypeAsync(Device device, NotificationEventType notificationEventType, CancellationToken ct);

        bool TryGetEventType(string applicationName, out NotificationEventType eventType);
    }
}
