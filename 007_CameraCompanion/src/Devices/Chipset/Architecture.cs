namespace CameraCompanion.Devices.Chipset
{
    /// <summary>
    /// The processor architecture a device reports.
    /// </summary>
    public enum Architecture
    {
        Unknown,
        ArmV5Tejl,
        ArmV6,
        ArmV7,
        ArmV7Hf,
        Mips,
        Cris,
        AArch64
    }
}
