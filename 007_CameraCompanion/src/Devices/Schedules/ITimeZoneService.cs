/*
 * Exposes the local time zone location as a plain string.
 */
namespace CameraCompanion.Devices.Schedules
{
    public interface ITimeZoneService
    {
        string LocalTimeZoneLocation { get; }
    }
}
