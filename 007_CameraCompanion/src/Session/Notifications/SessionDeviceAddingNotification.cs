/*
 * Carries a device that is being added: the original StartSessionDevice plus the SessionDevice the
 * base call derives from it. Only this assembly can create one.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Session.Notifications
{
    public class SessionDeviceAddingNotification : SessionDeviceNotification
    {
        internal SessionDeviceAddingNotification(StartSessionDevice startSessionDevice) : base(SessionDevice.Create(startSessionDevice))
        {
            Parameter.RequiresNotNull(startSessionDevice, nameof(startSessionDevice));
            StartSessionDevice = startSessionDevice;
        }

        public StartSessionDevice StartSessionDevice { get; }
    }
}
