using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.Devices.Nvr.Storage
{
    /// <summary>
    /// Turns recorder events for one camera on or off; both methods report success as a bool.
    /// </summary>
    public interface INvrExternalDeviceEventApiService
    {
        /// <summary>
        /// Will try to enable events on the Nvr for the device. 
        /// </summary>
        Task<bool> TryEnableEventsAsync(Device device, SerialNumber cameraSerialNumber, CancellationToken ct);

        /// <summary>
        /// Will try to disable events on the Nvr for the device. Will also remove any own existing alarms, triggered rules. But only if the event is the only one triggering. 
        /// </summary>
        Task<bool> TryDisableEventsAsync(Device device, SerialNumber cameraSerialNumber, CancellationToken ct);
    }
}
