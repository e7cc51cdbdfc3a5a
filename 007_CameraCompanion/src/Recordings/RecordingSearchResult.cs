/*
 * Carries the outcome of a recording search for one camera over a time interval, either as a bare
 * result type with no recordings or as an Ok result with the recordings found.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings
{
    public class RecordingSearchResult
    {
        public RecordingSearchResult(CameraId cameraId, DateTimeInterval searchInterval, SearchResultType resultType)
        {
            Parameter.RequiresNotNull(searchInterval);
            CameraId = cameraId;
            SearchInterval = searchInterval;
            ResultType = resultType;
            // Outcomes without data still get an empty list, so callers can enumerate
            // FoundRecordings without a null check.
            FoundRecordings = new List<Recording>();
        }

        public RecordingSearchResult(CameraId cameraId, DateTimeInterval searchInterval, IList<Recording> recordings)
        {
            Parameter.RequiresNotNull(searchInterval);
            Parameter.RequiresNotNull(recordings);
            CameraId = cameraId;
            SearchInterval = searchInterval;
            ResultType = SearchResultType.Ok;
            // The caller's list is stored as is, so later changes to it show through this result.
            FoundRecordings = recordings;
        }

        public CameraId CameraId { get; private set; }
        public SearchResultType ResultType { get; private set; }
        public IList<Recording> FoundRecordings { get; private set; }
        public DateTimeInterval SearchInterval { get; private set; }
    }
}
