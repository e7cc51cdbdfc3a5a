// Stand-in for the maker's Vapix API (Telvonex.Vapix.Recordings): its clients and data, against the device state DeviceHost keeps per address.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;

namespace Telvonex.Vapix.Recordings
{
    public class VapixRecording
    {
        public VapixRecording(string recordingId, string diskId, string source, string recordingGroup, DateTime startTime, DateTime? stopTime, int width, int height, float frameRate, RecordingStatus status, bool locked)
        {
            this.RecordingId = recordingId;
            this.DiskId = diskId;
            this.Source = source;
            this.RecordingGroup = recordingGroup;
            this.StartTime = startTime;
            this.StopTime = stopTime;
            this.Width = width;
            this.Height = height;
            this.FrameRate = frameRate;
            this.Status = status;
            this.Locked = locked;
        }

        public string RecordingId { get; }

        public string DiskId { get; }

        public string Source { get; }

        /// <summary>The recording group the recording was made for.</summary>
        public string RecordingGroup { get; }

        public DateTime StartTime { get; }

        /// <summary>Null while the recording goes on.</summary>
        public DateTime? StopTime { get; }

        public int Width { get; }

        public int Height { get; }

        public float FrameRate { get; }

        public RecordingStatus Status { get; }

        public bool Locked { get; }
    }

    public enum RecordingStatus
    {
        Unknown,
        Recording,
        Stopped
    }
}
