/*
 * A read-write boolean setting that has its own interface type.
 */
using Common.Settings;

namespace CameraCompanion.Devices.Nvr.System.Private
{
    internal interface IExtendedStorageSetting : IReadWriteSetting<bool>
    {
    }
}
