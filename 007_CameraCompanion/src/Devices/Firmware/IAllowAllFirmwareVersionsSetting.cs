using Common.Settings;

namespace CameraCompanion.Devices.Firmware
{
    /// <summary>
    /// Whether firmware versions outside the supported range are accepted.
    /// </summary>
    internal interface IAllowAllFirmwareVersionsSetting : IReadWriteSetting<bool>
    {
    }
}
