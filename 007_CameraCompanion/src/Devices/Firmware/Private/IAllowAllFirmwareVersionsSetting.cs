/*
 * A boolean setting that can be both read and written.
 */
using Common.Settings;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Devices.Firmware.Private
{
    internal interface IAllowAllFirmwareVersionsSetting : IReadWriteSetting<bool>
    {
    }
}
