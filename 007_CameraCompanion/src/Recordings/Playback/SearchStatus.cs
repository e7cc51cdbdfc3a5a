/*
 * Progress stages of a recording search: searching, scheduling, completed.
 */
namespace CameraCompanion.Recordings.Playback
{
    public enum SearchStatus
    {
        Searching,
        Scheduling,
        Completed
    }
}
