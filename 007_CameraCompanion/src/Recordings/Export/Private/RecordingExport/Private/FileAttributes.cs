/*
 * Immutable bundle of the per-file metadata for an exported recording: tilt orientation, UTC start
 * and stop times, frame rate, video size and recording category. It is passed through
 * FileWriterParameters and written into the output file by FileAttributesWriter.
 */
using System;
using System.Drawing;
using CameraCompanion.Cameras.TiltOrientations;

namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    internal class FileAttributes
    {
        /// <summary>
        /// Values are stored as given. No check is made, for example that the stop time comes after
        /// the start time.
        /// </summary>
        public FileAttributes(
            TiltOrientation tiltOrientation,
            DateTime startTimeUtc,
            DateTime stopTimeUtc,
            float frameRate,
            Size videoSize,
            RecordingCategory recordingCategory
            )
        {
            TiltOrientation = tiltOrientation;
            StartTimeUtc = startTimeUtc;
            StopTimeUtc = stopTimeUtc;
            FrameRate = frameRate;
            VideoSize = videoSize;
            RecordingCategory = recordingCategory;
        }

        public TiltOrientation TiltOrientation { get; }

        public DateTime StartTimeUtc { get; }

        public DateTime StopTimeUtc { get; }

        public float FrameRate { get; }

        public Size VideoSize { get; }

        public RecordingCategory RecordingCategory { get; }
    }
}
