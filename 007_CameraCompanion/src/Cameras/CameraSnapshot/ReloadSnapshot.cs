using CameraCompanion.Devices;
using Common.Mediating;

namespace CameraCompanion.Cameras.CameraSnapshot
{
     /// <summary>
     /// Tells the system to reload the snapshot for a device
     /// </summary>
    public class ReloadSnapshot : IMediatorData
    {
        /// <summary>
        /// The device is stored as given, with no null check.
        /// </summary>
        public ReloadSnapshot(Device device)
        {
            Device = device;
        }
        public Device Device { get; }
    }
}
