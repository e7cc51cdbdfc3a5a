/*
 * Holds the clip arithmetic of playback scheduling. GetClipsFromRecording cuts one recording into
 * consecutive clips at shared boundary times for RecordingScheduler. TrimOverlappingRecordings
 * drops near-duplicate recordings and shortens a recording that a later, equal recording overlaps.
 * TrimRecordingClips removes short event clips from the three index-aligned scheduled lists
 * together. JoinRecordingClipsForTimeline merges back-to-back pieces of one recording for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Recordings.Timeline;
using Common.System;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    internal static class RecordingSplitter
    {
        /// <summary>
        /// A non-continuous clip under this length counts as short in FindShortClips.
        /// </summary>
        private static readonly TimeSpan ShortClipLengthLimit = TimeSpan.FromSeconds(10);
        /// <summary>
        /// Two recordings whose starts and stops each differ by less than this count as the same
        /// recording.
        /// </summary>
        private static readonly TimeSpan RecordingEqualityThreshold = TimeSpan.FromMilliseconds(300);
        
        public static IEnumerable<RecordingClip> GetClipsFromRecording(Recording recording, IEnumerable<DateTime> startStopTimes, DateTimeInterval searchInterval)
        {
            Parameter.RequiresNotNull(recording);
            Parameter.RequiresNotNull(startStopTimes);
            Parameter.Requires(startStopTimes.Any());
            Parameter.RequiresNotNull(searchInterval);

            var clips = new List<RecordingClip>();

            // The recording is first clamped to the search interval; if nothing of it lies inside,
            // no clip is returned.
            var recordingStartTime = Compare.Max(recording.StartTime, searchInterval.Start);
            var recordingStopTime = Compare.Min(recording.StopTime, searchInterval.End);

            if (recordingStartTime < recordingStopTime)
            {
                // Only times strictly inside the clamped span become cuts, applied in enumeration
                // order, so the times must be ascending.
                var distinctStartStopTimes = startStopTimes
                    .Where(startStopTime => startStopTime > recordingStartTime && startStopTime < recordingStopTime);

                var clipStart = recordingStartTime;

                foreach (var clipStopTime in distinctStartStopTimes)
                {
                    clips.Add(new RecordingClip(recording, clipStart, clipStopTime));
                    clipStart = clipStopTime;
                }

                // The last piece always ends at the clamped stop. Example: recording 10:00–10:10
                // with times 10:00, 10:05, 10:10, 10:20 gives 10:00–10:05 and 10:05–10:10.
                clips.Add(new RecordingClip(recording, clipStart, recordingStopTime));
            }

            return clips;
        }

        public static IEnumerable<Recording> TrimOverlappingRecordings(IEnumerable<Recording> recordings)
        {
            Parameter.RequiresNotNull(recordings);

            // Near-duplicates are removed first, so two almost equal recordings do not trim each
            // other to nothing.
            var sortedRecordings = TrimAlmostPerfectlyOverlappingRecordings(recordings).OrderBy(recording => recording.StartTime);

            var trimmedRecordings = new List<Recording>();
            
            foreach (var recording in sortedRecordings)
            {

                var overlappingRecording = GetEarliestOverlappingRecording(sortedRecordings, recording);
                // Example: A 10:00–10:10 and B 10:05–10:15 of equal quality and category make A
                // 10:00–10:05, and B stays whole. Overlaps are looked up among the untrimmed
                // recordings.
                trimmedRecordings.Add(overlappingRecording == null ? recording : recording.WithStopTime(overlappingRecording.StartTime));
            }

            return trimmedRecordings;
        }

        public static ScheduledRecordingClips TrimRecordingClips(ScheduledRecordingClips scheduledRecordingClips)
        {
            Parameter.RequiresNotNull(scheduledRecordingClips);
            Parameter.Requires(scheduledRecordingClips.RecordingClips.Any());
            Parameter.Requires(scheduledRecordingClips.LowQualityClips.Any());
            Parameter.Requires(scheduledRecordingClips.TimelineClips.Any());
            
            var recordingClips = new List<RecordingClip>(scheduledRecordingClips.RecordingClips);
            var lowQualityClips = new List<RecordingClip>(scheduledRecordingClips.LowQualityClips);
            var timelineClips = new List<RecordingClip>(scheduledRecordingClips.TimelineClips);

            // Each short clip is removed only together with its low-quality and timeline entries
            // at the same start time, so the three lists stay aligned by index.
            var shortClips = FindShortClips(recordingClips);
            foreach (var shortClip in shortClips)
            {
                var correspondingLowQualityClip = lowQualityClips.First(lowClip => lowClip.ClipStartTime == shortClip.ClipStartTime);
                
                // A short clip is dropped only if the same recording was also picked as the
                // low-quality clip for that time.
                if (correspondingLowQualityClip.RecordingId == shortClip.RecordingId )
                {
                    var correspondingTimelineClip = timelineClips.First(timelineClip => timelineClip.ClipStartTime == shortClip.ClipStartTime);

                    recordingClips.Remove(shortClip);
                    lowQualityClips.Remove(correspondingLowQualityClip);
                    timelineClips.Remove(correspondingTimelineClip);
                }
            }

            return new ScheduledRecordingClips(scheduledRecordingClips.CameraId, scheduledRecordingClips.SearchInterval, recordingClips,
                lowQualityClips, timelineClips);
        }

        public static IEnumerable<RecordingClip> JoinRecordingClipsForTimeline(IEnumerable<RecordingClip> recordingClips)
        {
            Parameter.RequiresNotNull(recordingClips);
            var clips = recordingClips.ToList();
            IList<RecordingClip> joinedClips = new List<RecordingClip>();

            if (!recordingClips.Any())
            {
                Log.Info("No recording clips to join.");
                return joinedClips;
            }

            // A merged clip is written back into clips[i], so a run of pieces keeps growing. It is
            // emitted only when the next clip breaks the run.
            for (var i = 1; i < clips.Count; i++)
            {
                var previousClip = clips[i - 1];
                var clip = clips[i];
                
                if (clip.ClipStartTime.Equals(previousClip.ClipStopTime) && clip.Recording.Equals(previousClip.Recording))
                {
                    clips[i] = new RecordingClip(previousClip.Recording, previousClip.ClipStartTime, clip.ClipStopTime);
                }
                else
                {
                    joinedClips.Add(previousClip);
                }
            }

            // The last clip, merged or not, is never emitted inside the loop. Example: A
            // 10:00–10:05, A 10:05–10:10, B 10:10–10:20 become A 10:00–10:10 and B 10:10–10:20.
            joinedClips.Add(clips[clips.Count - 1]);

            return joinedClips;
        }

        private static IEnumerable<Recording> TrimAlmostPerfectlyOverlappingRecordings(IEnumerable<Recording> recordings)
        {
            var trimmedRecordings = new List<Recording>();

            foreach (var recording in recordings)
            {
                // The first of a set of near-duplicates, in input order, is kept.
                if (!trimmedRecordings.Any(r => r.IsAlmostPerfectlyOverlappingWith(recording)))
                {
                    trimmedRecordings.Add(recording);
                }
            }

            return trimmedRecordings;
        }

        private static Recording GetEarliestOverlappingRecording(IEnumerable<Recording> sortedRecordings, Recording recording)
        {
            // The recording must start strictly inside this one and end strictly after it. It must
            // also have equal quality and the same category.
            return sortedRecordings.FirstOrDefault(otherRecording =>
                otherRecording.StartTime > recording.StartTime &&
                otherRecording.StartTime < recording.StopTime &&
                otherRecording.StopTime > recording.StopTime &&
                RecordingComparer.AreRecordingsOfEqualQuality(recording, otherRecording) &&
                otherRecording.RecordingCategory == recording.RecordingCategory);
        }

        private static IEnumerable<RecordingClip> FindShortClips(IList<RecordingClip> clips)
        {
            // Since ^ binds tighter than &&, a clip is short when it is under the limit and
            // exactly one neighbour, ending where it starts or starting where it ends, is longer
            // than the limit. Example: a 4 s clip between a 30 s and a 2 s clip is short; between
            // two 30 s clips it is not.
            return clips.Where(clip => clip.RecordingCategory != RecordingCategory.Continuous)
                .Where(clip =>
                    clip.ClipLength < ShortClipLengthLimit &&
                    clips.Contains(nextClip => nextClip.ClipStartTime == clip.ClipStopTime && nextClip.ClipLength > ShortClipLengthLimit) ^
                    clips.Contains(previousClip => previousClip.ClipStopTime == clip.ClipStartTime && previousClip.ClipLength > ShortClipLengthLimit))
                .ToList();
        }
        
        private static bool IsAlmostPerfectlyOverlappingWith(this Recording source, Recording other)
        {
            var startDifference = source.StartTime - other.StartTime;
            var stopDifference = source.StopTime - other.StopTime;
            
            // Duration makes the check symmetric, so either recording may start or stop first.
            return startDifference.Duration() < RecordingEqualityThreshold &&
                   stopDifference.Duration() < RecordingEqualityThreshold &&
                   source.RecordingCategory == other.RecordingCategory &&
                   RecordingComparer.AreRecordingsOfEqualQuality(source, other);
        }
    }
}
