/*
 * Gives the name an item is tracked under; CommandBase uses it to label command telemetry events.
 */
namespace Common.Telemetry
{
    public interface ITrackedItem
    {
        string TrackName { get; }
    }
}
