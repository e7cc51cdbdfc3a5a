/*
 * Turns a search result type and a found flag into a SchedulerResult. Ok is split by whether any
 * recordings were found, and every other known value maps one to one.
 */
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback
{
    public static class SchedulerResultConverter
    {
        public static SchedulerResult ToSchedulerResult(SearchResultType searchResultType, bool anyRecordingsFound)
        {
            switch (searchResultType)
            {
                case SearchResultType.None:
                    return SchedulerResult.None;
                case SearchResultType.Ok:
                    // An Ok search that finds nothing becomes NoRecordingsFound, not None.
                    return anyRecordingsFound ? SchedulerResult.RecordingsFound : SchedulerResult.NoRecordingsFound;
                case SearchResultType.NoContact:
                    return SchedulerResult.NoContact;
                case SearchResultType.InvalidCredentials:
                    return SchedulerResult.InvalidCredentials;
                case SearchResultType.VapixError:
                    return SchedulerResult.VapixError;
                case SearchResultType.Canceled:
                    return SchedulerResult.Canceled;
                case SearchResultType.Incapable:
                    return SchedulerResult.Incapable;
                default:
                    // A SearchResultType value without a case here throws, so each new value needs
                    // its own mapping.
                    throw Asserter.FailException("Unknown search result: {0}", searchResultType);
            }
        }
    }
}
