/*
 * Outcome codes for scheduling a recording search, from success to connection and credential
 * failures.
 */
namespace CameraCompanion.Recordings.Playback
{
    public enum SchedulerResult
    {
        None,
        RecordingsFound,
        NoRecordingsFound,
        NoContact,
        InvalidCredentials,
        VapixError,
        Canceled,
        Incapable
    }
}
