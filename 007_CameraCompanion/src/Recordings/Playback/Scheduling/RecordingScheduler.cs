/*
 * Turns one camera's recordings into three clip lists of equal length over a search interval.
 * GetClipsToSchedule cuts every recording at all recordings' start and stop times, through
 * RecordingSplitter, and sorts the pieces with the injected comparer. ScheduleRecordings then
 * takes each group of clips that share a start time. RecordingClipComparer picks one highest
 * quality, lowest quality and highest priority clip from each group, so entries at the same index
 * share a start time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    internal class RecordingScheduler : IRecordingScheduler
    {
        private readonly IRecordingClipComparer recordingClipComparer;
        
        public RecordingScheduler(IRecordingClipComparer recordingClipComparer)
        {
            this.recordingClipComparer = recordingClipComparer;
        }
        
        public ScheduledRecordingClips ScheduleRecordings(CameraId cameraId, IEnumerable<Recording> recordings, DateTimeInterval searchInterval)
        {
            Parameter.RequiresNotNull(recordings);
            Parameter.RequiresNotNull(searchInterval);

            // Since every recording is cut at all boundaries, clips that start together also stop
            // together.
            var clipsToSchedule = GetClipsToSchedule(recordings, searchInterval);

            var highestQualityClips = new List<RecordingClip>();
            var lowestQualityClips = new List<RecordingClip>();
            var highestPriorityClips = new List<RecordingClip>();

            while (clipsToSchedule.Any())
            {
                // Example: A 10:00–10:10 and B 10:05–10:20 give groups at 10:00 {A}, 10:05 {A, B}
                // and 10:10 {B}, so each list gets three entries.
                var recordingsAtSameStartTime = clipsToSchedule
                    .Where(clip => clip.ClipStartTime == clipsToSchedule.First().ClipStartTime)
                    .ToList();

                var clipsToBeScheduled = RecordingClipComparer.GetClipsToBeScheduled(recordingsAtSameStartTime);

                highestQualityClips.Add(clipsToBeScheduled.HighestQualityClip);
                lowestQualityClips.Add(clipsToBeScheduled.LowestQualityClip);
                highestPriorityClips.Add(clipsToBeScheduled.HighestPriorityClip);

                // The group always contains the set's first clip, so each round shrinks the set
                // and the loop ends.
                foreach (var recordingClip in recordingsAtSameStartTime)
                {
                    clipsToSchedule.Remove(recordingClip);
                }
            }
            
            return new ScheduledRecordingClips(cameraId, searchInterval, highestQualityClips, lowestQualityClips, highestPriorityClips);
        }

        private SortedSet<RecordingClip> GetClipsToSchedule(IEnumerable<Recording> recordings, DateTimeInterval searchInterval)
        {
            // A SortedSet drops any clip the comparer rates equal to one already added.
            var clipsToSchedule = new SortedSet<RecordingClip>(recordingClipComparer);

            // Sorted by ticks so RecordingSplitter receives the cut points in ascending order.
            var startStopTimes = recordings
                .Select(recording => recording.StartTime)
                .Concat(recordings
                    .Select(recording => recording.StopTime))
                .Distinct()
                .OrderBy(dateTime => dateTime.Ticks)
                .ToList();

            Log.Debug("Scheduling recordings in interval {0} - {1}", FormatDateTime(searchInterval.Start), FormatDateTime(searchInterval.End));

            foreach (var recording in recordings)
            {
                foreach (var clip in RecordingSplitter.GetClipsFromRecording(recording, startStopTimes, searchInterval))
                {
                    clipsToSchedule.Add(clip);
                }
            }

            return clipsToSchedule;
        }

        private static string FormatDateTime(DateTime dateTime)
        {
            // The DateTimeKind is logged too, so UTC and local times can be told apart.
            return string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss} ({1})", dateTime, dateTime.Kind);
        }
    }
}
