/*
 * Upgrade schedule for a folder policy: as soon as possible or manual.
 */
namespace NorraRia.Firmware
{
    public enum ScheduleType
    {
        Asap,
        Manual
    }
}
