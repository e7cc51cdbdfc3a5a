/*
 * Playback cursor over one camera's scheduled clips. A single index selects both the current
 * high-quality clip and the low-quality clip at the same position, so the two lists must stay
 * aligned. Navigation moves the index and clears IsPlayingCurrentRecording. Position queries
 * search the clip lists directly, and TimelineClips holds the merged clips used for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.Timeline;

namespace CameraCompanion.Recordings.Playback.Scheduling
{
    internal class Schedule : ISchedule
    {
        private readonly IList<RecordingClip> recordingClips;
        private readonly IList<RecordingClip> lowQualityClips;

        /// <summary>
        /// Shared index into recordingClips and lowQualityClips; it starts at 0.
        /// </summary>
        private int currentRecordingIndex;
        

        public Schedule(ScheduledRecordingClips scheduledRecordings)
        {
            Parameter.RequiresNotNull(scheduledRecordings);
            CameraId = scheduledRecordings.CameraId;
            SearchInterval = scheduledRecordings.SearchInterval;
            recordingClips = scheduledRecordings.RecordingClips.ToList();
            lowQualityClips = scheduledRecordings.LowQualityClips.ToList();
            TimelineClips = RecordingSplitter.JoinRecordingClipsForTimeline(scheduledRecordings.TimelineClips).ToList();
        }

        public CameraId CameraId { get; private set; }
        public DateTimeInterval SearchInterval { get; private set; }
        public IList<RecordingClip> TimelineClips { get; private set; }

        public bool IsAtBeginning => currentRecordingIndex == 0;

        /// <summary>
        /// True on the last clip, which MoveToPosition never moves past.
        /// </summary>
        public bool IsAtEnd => currentRecordingIndex + 1 == recordingClips.Count;
        
        public RecordingClip CurrentRecordingClip => recordingClips[currentRecordingIndex];

        public RecordingClip CurrentLowQualityClip => lowQualityClips[currentRecordingIndex];

        public DateTime CurrentScheduledStartTime => CurrentRecordingClip.ClipStartTime;

        public DateTime CurrentScheduledStopTime => CurrentRecordingClip.ClipStopTime;

        public bool IsPlayingCurrentRecording { get; set; }

        /// <summary>
        /// If the position is before the current clip, it resets to the first clip. It then
        /// advances past every clip that ends at or before the position. Example: with clips
        /// 10:00–10:05, 10:05–10:10 and 10:12–10:20, position 10:11 lands on the third clip even
        /// though it lies in a gap.
        /// </summary>
        public void MoveToPosition(DateTime position)
        {
            if (position < CurrentRecordingClip.ClipStartTime) //Move to start of schedule
            {
                Reset();
            }

            while (CurrentRecordingClip.ClipStopTime <= position && !IsAtEnd)
            {
                MoveNext();
            }
        }

        public void MoveNext()
        {
            IsPlayingCurrentRecording = false;
            currentRecordingIndex++;
        }

        public void MovePrevious()
        {
            IsPlayingCurrentRecording = false;
            currentRecordingIndex--;
        }

        public void Reset()
        {
            IsPlayingCurrentRecording = false;
            currentRecordingIndex = 0;
        }

        public bool IsPositionWithinCurrentRecording(DateTime position)
        {
            // Start inclusive, stop exclusive, so a position at a clip boundary belongs to the
            // next clip.
            return CurrentRecordingClip.ClipStartTime <= position && position < CurrentRecordingClip.ClipStopTime;
        }

        public bool IsPositionWithinAnyRecording(DateTime position)
        {
            return recordingClips.Any(recording => recording.ClipStartTime <= position && position < recording.ClipStopTime);
        }
        
        public IEnumerable<RecordingClip> GetHighRecordingsWithinInterval(DateTimeInterval interval)
        {
            var clips = recordingClips
                .Where(recording => recording.ClipStartTime < interval.End && recording.ClipStopTime > interval.Start)
                .ToList();

            // Only the first and last overlapping clips are cut to the interval, since the clips
            // are in start order. Example: interval 10:03–10:15 over the clips above gives
            // 10:03–10:05, 10:05–10:10 and 10:12–10:15.
            if (clips.Any())
            {
                var firstClip = clips.First();
                if (firstClip.ClipStartTime < interval.Start)
                {
                    clips[0] = new RecordingClip(firstClip.Recording, interval.Start, firstClip.ClipStopTime);
                }

                var lastClip = clips.Last();
                if (lastClip.ClipStopTime > interval.End)
                {
                    clips[clips.Count - 1] = new RecordingClip(lastClip.Recording, lastClip.ClipStartTime, interval.End);
                }
            }

            return clips;
        }
        
        public RecordingClip GetLowRecordingClipForPosition(DateTime position)
        {
            // Returns the default value when no low-quality clip covers the position, for example
            // in a gap.
            return lowQualityClips.FirstOrDefault(recording => recording.ClipStartTime <= position && position < recording.ClipStopTime);
        }
    }
}
