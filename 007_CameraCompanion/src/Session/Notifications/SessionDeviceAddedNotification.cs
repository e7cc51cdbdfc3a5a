/*
 * Announces a device added to the session. It keeps the StartSessionDevice it came from alongside
 * the SessionDevice that the base call builds from it.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Session.Notifications
{
    public class SessionDeviceAddedNotification : SessionDeviceNotification
    {
        internal SessionDeviceAddedNotification(StartSessionDevice startSessionDevice) : base(SessionDevice.Create(startSessionDevice))
        {
            Parameter.RequiresNotNull(startSessionDevice, nameof(startSessionDevice));
            StartSessionDevice = startSessionDevice;
        }

        public StartSessionDevice StartSessionDevice { get; }
    }
}
