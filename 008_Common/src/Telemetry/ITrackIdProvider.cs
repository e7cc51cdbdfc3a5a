/*
 * Try-pattern lookup of a tracking id: it returns whether one was found and passes the id out.
 */
namespace Common.Telemetry
{
    public interface ITrackIdProvider
    {
        bool TryGetTrackId(out string trackId);
    }
}
