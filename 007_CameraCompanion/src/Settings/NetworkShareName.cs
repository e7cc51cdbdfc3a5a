/*
 * Read-only application string giving the network share name for NVR storage. The fixed value is
 * passed straight to the base.
 */
using CameraCompanion.Devices.Storage.NetworkStorage.Nvr.Storage.Private;
using Common.Settings;

namespace CameraCompanion.Settings
{
    internal class NetworkShareName : ApplicationReadOnlySetting<string>, INvrShareNameSetting
    {
        public NetworkShareName() : base("ACC_Share")
        {
        }
    }
}
