/*
 * Reports whether the system setting to adjust the clock automatically for daylight saving time is
 * on.
 */
namespace Common.OS
{
    public interface ITimeSettingsRegistryReader
    {
        bool IsAutomaticallyAdjustClockForDstEnabled();
    }
}
