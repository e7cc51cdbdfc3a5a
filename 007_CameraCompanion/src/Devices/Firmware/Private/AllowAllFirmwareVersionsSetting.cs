/*
 * Application-wide boolean setting, registered as a single instance, whose default passed to the
 * base is false.
 */
namespace CameraCompanion.Devices.Firmware.Private
{
    using global::Common.Settings;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class AllowAllFirmwareVersionsSetting :
        ApplicationSetting<bool>, IAllowAllFirmwareVersionsSetting
    {
        public AllowAllFirmwareVersionsSetting() : base(false)
        {
        }
    }
}
