/*
 * Orders clips by start time, using the ordinal recording id to break ties, so clips that start
 * together have a fixed order. The static helper uses RecordingComparer to pick the recordings
 * behind a set of clips and maps each one back to its clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    public class RecordingClipComparer : IRecordingClipComparer
    {
        public int Compare(RecordingClip x, RecordingClip y)
        {
            Parameter.RequiresNotNull(x, "x");
            Parameter.RequiresNotNull(y, "y");

            if (x.ClipStartTime == y.ClipStartTime)
            {
                // Two clips with the same start and the same recording id compare as 0.
                return String.Compare(x.Recording.RecordingId, y.Recording.RecordingId, StringComparison.Ordinal);
            }

            return x.ClipStartTime.CompareTo(y.ClipStartTime);
        }

        /// <summary>
        /// Get the recording that will be used for playback of the current clips
        /// </summary>
        public static ClipsToBeScheduled GetClipsToBeScheduled(IEnumerable<RecordingClip> clips)
        {
            Parameter.RequiresNotNull(clips, "clips");
            // An empty set would make the Aggregate calls in RecordingComparer throw.
            Parameter.Requires(clips.Any(), "There must be at least one clip");

            var recordings = clips
                .Select(clip => clip.Recording)
                .ToList();

            // Equal quality is settled by priority, where Optimized beats Continuous and
            // Continuous beats Motion.
            var highestQualityRecording = RecordingComparer.GetHighestQualityRecording(recordings);
            var lowestQualityRecording = RecordingComparer.GetLowestQualityRecording(recordings);
            var highestPriorityRecording = RecordingComparer.GetHighestPriorityRecording(recordings);

            // From this point on we no longer need the recording, only the clip
            var highestQualityClip = clips.First(clip => clip.Recording == highestQualityRecording);
            // Each chosen recording came from these clips, so First always finds a match. When
            // clips share a recording, the earliest one in the sequence is taken.
            var lowestQualityClip = clips.First(clip => clip.Recording == lowestQualityRecording);
            var highestPriorityClip = clips.First(clip => clip.Recording == highestPriorityRecording);

            return new ClipsToBeScheduled(highestQualityClip, lowestQualityClip, highestPriorityClip);
        }
    }
}
