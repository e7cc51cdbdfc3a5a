/*
 * Holds the details of one stored recording from a device: identity, disk, video size, frame rate,
 * time span, category, status and lock flag. Values are set once in the constructor, and
 * WithStopTime is the only way to get a changed one, by building a new instance.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Vapix.Recordings;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings
{
    public class Recording
    {
        public Recording(string recordingId, Device device, string diskId, int width, int height,
            float frameRate, DateTime startTime, DateTime stopTime, RecordingCategory recordingCategory, RecordingStatus status, bool locked)
        {
            // Enforces StartTime <= StopTime for every instance, including copies made by
            // WithStopTime; equal times, a zero-length recording, pass.
            Parameter.Requires(startTime <= stopTime, "Start time may not be greater than stop time. Start: {0} Stop: {1}", startTime, stopTime);
            RecordingId = recordingId;
            Device = device;
            DiskId = diskId;
            Width = width;
            Height = height;
            FrameRate = frameRate;
            StartTime = startTime;
            StopTime = stopTime;
            RecordingCategory = recordingCategory;
            Status = status;
            Locked = locked;
        }

        public string RecordingId { get; private set; }
        public Device Device { get; }
        public string DiskId { get; private set; }
        public int Width { get; private set; }
        public int Height { get; private set; }
        public float FrameRate { get; private set; }
        public DateTime StartTime { get; private set; }
        public DateTime StopTime { get; private set; }
        public RecordingCategory RecordingCategory { get; private set; }
        public RecordingStatus Status { get; private set; }
        public bool Locked { get; private set; }

        public Recording WithStopTime(DateTime stopTime)
        {
            // Copies every other value into a new Recording, so the check above runs again: with a
            // 10:00 start, a 09:59 stop fails it. The Device reference is shared, not cloned.
            return new Recording(RecordingId, Device, DiskId, Width, Height, FrameRate, StartTime, stopTime, RecordingCategory, Status, Locked);
        }
    }
}
