using Common.Settings;

namespace CameraCompanion.Devices.Nvr.System
{
    internal interface IExtendedStorageSetting : IReadWriteSetting<bool>
    {
    }
}
