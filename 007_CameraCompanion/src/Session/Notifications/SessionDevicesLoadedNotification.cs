/*
 * Reports, as an immutable list, the serial numbers of the devices loaded into the session. Unlike
 * the per-device notifications, it carries no device objects.
 */
using System.Collections.Immutable;

using Telvonex.Core.Contracts;

using Common;

#nullable enable

namespace CameraCompanion.Session.Notifications
{
    public sealed class SessionDevicesLoadedNotification : Notification
    {
        public SessionDevicesLoadedNotification(IImmutableList<SerialNumber>? serialNumbers)
        {
            Parameter.RequiresNotNull(serialNumbers, nameof(serialNumbers));
            this.SerialNumbers = serialNumbers;
        }

        public IImmutableList<SerialNumber> SerialNumbers { get; }
    }
}
